/*
 * Code-behind for the calibration page, which binds the width and visibility of the point grid's
 * columns to view-model properties. Every binding uses the panel itself as its source and reaches
 * the view model through the path DataContext.X. That path is resolved against whatever
 * DataContext the panel receives at run time. The constructor only sets up these bindings after
 * the XAML layout is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using CalibrationClassLibrary;
namespace LS3300CalSoft.View
{
	/// <summary>
	/// CalibrationExecuter.xaml の相互作用ロジック
	/// </summary>
	public partial class CalibrationExecuter : DockPanel
	{
        public CalibrationExecuter()
		{
            InitializeComponent();
            DataContextChanged += (sender, e) => shownViewModel = e.NewValue as ViewModel.CalibrationExecuterViewModel ?? shownViewModel;
            // DataGridTextColumn is not part of the visual tree and does not inherit a
            // DataContext, so the binding uses this panel as Source and walks into its
            // DataContext. TwoWay writes a column width changed by the user back to the view-model
            // property.
            Binding columnWidth1 = new Binding("DataContext.PointColumnWidth1")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth1, DataGridTextColumn.WidthProperty, columnWidth1);
            // Column names do not follow grid position: ColumnWidth9 is the second column in the
            // XAML, right after the checkbox-header column ColumnWidth1.
            Binding columnWidth9 = new Binding("DataContext.PointColumnWidth9") 
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth9, DataGridTextColumn.WidthProperty, columnWidth9);
            Binding columnWidth2 = new Binding("DataContext.PointColumnWidth2")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth2, DataGridTextColumn.WidthProperty, columnWidth2);
            Binding columnWidth3 = new Binding("DataContext.PointColumnWidth3")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth3, DataGridTextColumn.WidthProperty, columnWidth3);
            Binding columnWidth4 = new Binding("DataContext.PointColumnWidth4")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth4, DataGridTextColumn.WidthProperty, columnWidth4);
            Binding columnWidth5 = new Binding("DataContext.PointColumnWidth5")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth5, DataGridTextColumn.WidthProperty, columnWidth5);
            Binding columnWidth6 = new Binding("DataContext.PointColumnWidth6")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth6, DataGridTextColumn.WidthProperty, columnWidth6);
            Binding columnWidth7 = new Binding("DataContext.PointColumnWidth7")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth7, DataGridTextColumn.WidthProperty, columnWidth7);
            // Columns 5 to 8 also get a Visibility binding, so the view model can show or hide the
            // tolerance, percent-of-spec, error-value and judge columns independently.
            Binding tolerance = new Binding("DataContext.CalibrationVisibilityTolerance")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth5, DataGridTextColumn.VisibilityProperty, tolerance);
            Binding percentOfSpec = new Binding("DataContext.CalibrationVisibilityPercentOfSpec")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth6, DataGridTextColumn.VisibilityProperty, percentOfSpec);
            Binding errorValue = new Binding("DataContext.CalibrationVisibilityErrorValue")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            BindingOperations.SetBinding(ColumnWidth7, DataGridTextColumn.VisibilityProperty, errorValue);
            Binding judge = new Binding("DataContext.CalibrationVisibilityJudge")
            {
                Source = this,
                Mode = BindingMode.TwoWay
            };
            // ColumnWidth8 gets only a visibility binding; its width is not bound and stays at the
            // grid's default.
            BindingOperations.SetBinding(ColumnWidth8, DataGridTextColumn.VisibilityProperty, judge);
            // The header checkbox sits in the column header, outside the rows' DataContext, so it is
            // bound the same way.
            Binding allCheck = new Binding("DataContext.AllCheckStatus")
            {
                Source = this,
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(AllCheckBox, CheckBox.IsCheckedProperty, allCheck);
        }

        private ViewModel.CalibrationExecuterViewModel viewModel
        {
            get { return (ViewModel.CalibrationExecuterViewModel)DataContext; }
        }

        // 校正表のイベントはビューモデルが受け持つ (the grid is also cleared while the page is taken down, when the
        // DataContext is no longer this page's: the view model the page was shown with then restores its row)
        private ViewModel.CalibrationExecuterViewModel shownViewModel;

        private void listOfPoint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            shownViewModel?.dataGridOfPattern_SelectionChanged(sender, e);
        }

        private void listOfPoint_Loaded(object sender, RoutedEventArgs e)
        {
            viewModel.dataGridOfPatternLoaded(sender, e);
        }

        private void AllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AllCheckBox_Click(sender, e);
        }

        // The view model applies the check to the current row, so the clicked row is selected first.
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            listOfPoint.SelectedItem = ((FrameworkElement)sender).DataContext;
            viewModel.CheckBox_Click(sender, e);
        }

        private void textBoxInput_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            viewModel.textBoxOfResultValuePreviewTextInput(sender, e);
        }
	}
}
