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
    }
}
