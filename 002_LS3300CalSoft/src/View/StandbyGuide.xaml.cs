/*
 * Hosts the standby guide page, which shows the step labels, an image, instructions and a report.
 */
using System.Windows.Controls;

namespace LS3300CalSoft.View
{
    public partial class StandbyGuide : DockPanel
    {
        public StandbyGuide()
        {
            InitializeComponent();
        }
    }
}
