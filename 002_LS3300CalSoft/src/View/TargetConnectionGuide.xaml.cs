/*
 * Code-behind for the instrument connection page; it holds no logic beyond loading the XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using CalibrationClassLibrary;
using System.Security;

namespace LS3300CalSoft.View
{
    /// <summary>
	/// TargetConnectionGuide.xaml
	/// </summary>
    public partial class TargetConnectionGuide : DockPanel
	{
        public TargetConnectionGuide()
		{
			// この呼び出しは、デザイナーで必要とされます。
			InitializeComponent();
		}

        // USBのシリアル番号一覧を開くたびに検索し直す
        private void comboBoxOfSerialInterface_DropDownOpened(object sender, System.EventArgs e)
        {
            ((ViewModel.TargetConnectionGuideViewModel)DataContext).comboBoxOfSerialInterface_DropDownOpened(sender, e);
        }

        // シリアル番号には半角文字だけを受け付ける
        private void textBoxOfTargetSerialNumber_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            ((ViewModel.TargetConnectionGuideViewModel)DataContext).textBoxOfSerialNumberPreviewTextInput(sender, e);
        }
    }
}
