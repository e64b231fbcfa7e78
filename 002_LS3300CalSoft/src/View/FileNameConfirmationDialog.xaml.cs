/*
 * Yes/No/Cancel confirmation window; Enter picks Yes and Escape picks Cancel.
 */
using System.Windows;

namespace LS3300CalSoft.View
{
    public partial class FileNameConfirmationDialog : Window
    {
        public FileNameConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
