/*
 * One-way converter that subtracts a minimum row height and a 10-unit margin from the bound
 * height.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LS3300CalSoft.ViewModel
{
    public class MinusHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double offset = 10;

            // The minimum comes from the application resource GridColumnMinHeight2 and falls back
            // to 150 when that resource is missing or not a double. For example, a height of 500
            // gives 500 - 150 - 10 = 340.
            double? minimum = Application.Current.Resources["GridColumnMinHeight2"] as double?;
            if (!minimum.HasValue)
            {
                minimum = 150;
            }

            double? remainingHeight = (double)value - minimum;
            double? maximum = remainingHeight - offset;

            return maximum;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
