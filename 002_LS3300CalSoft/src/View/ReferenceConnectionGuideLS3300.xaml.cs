/*
 * Code-behind for the reference connection guide panel; it builds the XAML layout and keeps the
 * application's reference manager for this panel instance.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CalibrationClassLibrary;

namespace LS3300CalSoft.View
{
    /// <summary>
    /// Interaction logic for ReferenceConnectionGuideLS3300.xaml
    /// </summary>
    public partial class ReferenceConnectionGuideLS3300 : DockPanel
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so App.manager must already be
        /// set when the panel is created.
        /// </summary>
        private cReferenceManager reference = App.manager.getReferenceManager();

        public ReferenceConnectionGuideLS3300()
        {
            // Creates the named step, table and report controls.
            InitializeComponent();
        }

        // USBのシリアル番号一覧を開くたびに検索し直す
        private void comboBoxOfSerialInterface_DropDownOpened(object sender, System.EventArgs e)
        {
            ((ViewModel.ReferenceConnectionGuideViewModelBase)DataContext).comboBoxOfSerialInterface_DropDownOpened(sender, e);
        }
    }
}
