/*
 * Multi-binding converter that returns the first height minus the second height minus a margin.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace LS3300CalSoft.ViewModel
{
    public class MinusLowerHeightConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double? v0 = values[0] as double?;
            double? v1 = values[1] as double?;

            double offset;
            // The margin is 30 when the second value is positive and 25 otherwise. For example,
            // 400 and 100 give 270. A non-double input makes the result null.
            offset = ((v1 > 0) && (v1 != null)) ? 30 : 25;

            double? result = v0 - v1 - offset;

            return result;
        }

        public object[] ConvertBack(object values, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
