/*
 * Code-behind for the pattern selector; it links the widths of the pattern list's two text columns
 * to the panel's data context in both directions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace LS3300CalSoft.View {
    /// <summary>
    /// Interaction logic for PatternSelector.xaml
    /// </summary>
        public partial class PatternSelector : DockPanel {

        public PatternSelector() {
            InitializeComponent();
            // DataGrid columns are not in the visual tree and inherit no DataContext, so the path
            // goes through this panel's DataContext and follows it when it changes.
            Binding width1 = new Binding("DataContext.PatternColumnWidth1") {
                Source = this,
                Mode = BindingMode.TwoWay
                };
                // This has to run after InitializeComponent, which creates ColumnWidth1; TwoWay
                // sends user resizing back to the source.
                BindingOperations.SetBinding(ColumnWidth1, DataGridTextColumn.WidthProperty, width1);
            Binding width2 = new Binding("DataContext.PatternColumnWidth2") {
                Source = this,
                Mode = BindingMode.TwoWay
                };
                BindingOperations.SetBinding(ColumnWidth2, DataGridTextColumn.WidthProperty, width2);
        }

        // 選択されたパターンをビューモデルへ渡す (the list is also cleared while the page is taken down, when the
        // DataContext is no longer this page's)
        private void listOfPattern_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            (DataContext as ViewModel.PatternSelectorViewModel)?.CalibrationPatternSelectionChanged(sender, e);
        }
    }
}
