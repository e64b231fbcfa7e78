/*
 * Hosts the manual measurement-settings guide page, and loads its read-only fields from XAML.
 */
using System.Windows.Controls;

namespace LS3300CalSoft.View
{
    public partial class CalibrationExecuterSubManualGuide : DockPanel
    {
        public CalibrationExecuterSubManualGuide()
        {
            InitializeComponent();
        }
    }
}
