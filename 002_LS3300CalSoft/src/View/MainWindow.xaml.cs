/*
 * Main window: it sets a new MainWindowViewModel as its DataContext, then restores its position
 * and size from the saved WindowRect setting. When no rect is stored it falls back to 100,100 and
 * 1024x768.
 */
using System.Windows;
using System.Windows.Controls;
using LS3300CalSoft.ViewModel;

namespace LS3300CalSoft.View
{
    /// <summary>
	/// MainWindow.xaml
	/// </summary>
    public partial class MainWindow : Window
	{
		public MainWindow()
		{
			// この呼び出しは、デザイナーで必要とされます。
			InitializeComponent();

			// データソースを ViewModel に設定する。
			this.DataContext = new MainWindowViewModel();

            // Rect.IsEmpty is true only for Rect.Empty, so a stored rect of zero size is still
            // applied as is.
            if (Properties.Settings.Default.WindowRect.IsEmpty)
            {
                this.Left = 100;
                this.Top = 100;
                this.Height = 768;
                this.Width = 1024;
            }
            else
            {
                this.Left = Properties.Settings.Default.WindowRect.Left;
                this.Top = Properties.Settings.Default.WindowRect.Top;
                this.Width = Properties.Settings.Default.WindowRect.Width;
                this.Height = Properties.Settings.Default.WindowRect.Height;
            }
		}

        private void RibbonButton_Click(object sender, RoutedEventArgs e)
        {

        }

        // ページの準備と終了確認はビューモデルが受け持つ
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ((MainWindowViewModel)DataContext).Window_Loaded(sender, e);
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            ((MainWindowViewModel)DataContext).Window_Closing(sender, e);
        }
	}
}
