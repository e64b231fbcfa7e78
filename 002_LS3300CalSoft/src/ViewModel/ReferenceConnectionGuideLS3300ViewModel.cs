/*
 * LS3300 variant of the reference connection guide. It passes only 1, a one-entry array holding
 * "LS3300", and the main view model to the base constructor.
 */
namespace LS3300CalSoft.ViewModel
{
    public class ReferenceConnectionGuideLS3300ViewModel : ReferenceConnectionGuideViewModelBase
    {
        // --------------------------------------------------------------
        // コンストラクタ.
        // --------------------------------------------------------------
        public ReferenceConnectionGuideLS3300ViewModel(MainWindowViewModel main) 
            : base(1, new[] { "LS3300" }, main)
        {
        }
    }
}
