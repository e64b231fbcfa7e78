/*
 * Used for the DC reference page. It hands the shared guide base the number 1, the single model
 * name "2560A" and the main view model.
 */
using LS3300CalSoft.Properties;
using System.Windows;
using System.Windows.Controls;
using static LS3300CalSoft.ViewModel.MainWindowViewModel;

namespace LS3300CalSoft.ViewModel
{
    public class ReferenceConnectionGuide2560AViewModel : ReferenceConnectionGuideViewModelBase
    {
        public ReferenceConnectionGuide2560AViewModel(MainWindowViewModel main) : base(
        1,
        new string[] { "2560A" },
        main)
        {
        }
    }
}
