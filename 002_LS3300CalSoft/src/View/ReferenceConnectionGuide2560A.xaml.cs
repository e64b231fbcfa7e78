/*
 * Hosts the reference connection page, which lists each instrument's model, function, interface
 * and serial number, and loads it from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace LS3300CalSoft.View
{
    public partial class ReferenceConnectionGuide2560a : DockPanel
    {
        public ReferenceConnectionGuide2560a()
        {
            InitializeComponent();
            
        }

        private void ComboBoxOfSerialNumber1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        // USBのシリアル番号一覧を開くたびに検索し直す
        private void comboBoxOfSerialInterface_DropDownOpened(object sender, System.EventArgs e)
        {
            ((ViewModel.ReferenceConnectionGuideViewModelBase)DataContext).comboBoxOfSerialInterface_DropDownOpened(sender, e);
        }
    }
}
