/*
 * OK/Cancel option window that sizes to its content and opens centred on its owner.
 */
using System.Windows;

namespace LS3300CalSoft.View
{
    public partial class OptionDialog : Window
    {
        public OptionDialog()
        {
            InitializeComponent();
        }
    }
}
