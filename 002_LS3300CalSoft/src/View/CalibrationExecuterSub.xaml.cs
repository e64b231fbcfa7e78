/*
 * Hosts the calibrator and reference serial-number entry page, and loads its named controls from
 * XAML.
 */
using System.Windows.Controls;

namespace LS3300CalSoft.View
{
    public partial class CalibrationExecuterSub : DockPanel
    {
        public CalibrationExecuterSub()
        {
            InitializeComponent();
        }
    }
}
