/*
 * Code-behind for the version dialog, which only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace LS3300CalSoft.View
{
    /// <summary>
    /// VersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionDialog : Window
    {
        public VersionDialog()
        {
            InitializeComponent();
        }
    }
}
