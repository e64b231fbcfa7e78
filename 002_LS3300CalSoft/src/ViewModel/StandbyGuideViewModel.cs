/*
 * Backs a guide page that shows the target instrument's tool image and moves the main wizard one
 * page back or forward. CanActive asks the target manager whether the instrument has a tool image
 * file, and Active refuses to initialize without one. Initialize fetches the target instrument
 * from the application manager, clears the image path, fills it from the instrument and posts the
 * instruction text. Prev and OK run the empty finalize, then hand navigation to the main view
 * model.
 */
using System.Windows;
using LS3300CalSoft.Properties;

namespace LS3300CalSoft.ViewModel {
    public class StandbyGuideViewModel : ViewModelBase
    {
        #region <!-- Global definition (coding rule) -->
        #endregion

        #region <!-- Global variable definition (coding rule) -->

        private CalibrationClassLibrary.cTargetInstrument instrument;

        private object threadSafeObject;

        /// <summary>
        /// Replaced by initialize on each successful Active, so this value only applies before the
        /// first activation.
        /// </summary>
        private string imageSourcePath = "Image/2_TargetGuide2.jpg";

        /// <summary>
        /// Both flags start true and nothing here changes them; CanPrevExecute and CanOkExecute
        /// likewise always return true.
        /// </summary>
        private bool canPrevExecuteFlag = true;
        private bool canOkExecuteFlag = true;
        #endregion

        #region <!-- Local variable definition (coding rule) -->

        private DelegateCommand prevCommand;
        private DelegateCommand okCommand;
        #endregion

        #region constructor/destructor

        //<!-- constructor -->
        public StandbyGuideViewModel(MainWindowViewModel main) : base(main)
        {
        }

        #endregion

        #region <!-- Method (implemention order is "declaration order") -->

        public override bool Active()
        {
            if(CanActive() == false)
            {
                return false;
            }

            initialize();
            return true;
        }

        /// <summary>
        /// select condition of ViewModel.
        /// </summary>
        /// <returns>"true":selectable、"false":unselectable</returns>
        public override bool CanActive()
        {
            // The page is selectable only when the target instrument reports an existing tool
            // image file.
            return App.manager.getTargetManager().getTargetInstrument().isExistedToolImageFile();
        }

        //<!-- initialize -->
        protected override void initialize()
        {
            threadSafeObject = new object();

            // The instrument must be fetched first, because targetUpdateProperty reads its image
            // path.
            targetInitialize();
            targetInitializeProperty();
            targetUpdateProperty();
            // Joins the page instruction with the next-button hint into one message.
            setInstructionMessage(Resources.InfomationMessageOfStandbyGuide + Resources.InfomationMessageOfNextBotton);
        }

        //<!-- finalize -->
        protected override void finalize()
        {
        }

        /// <summary>
        /// Always returns true, so this page never blocks ending.
        /// </summary>
        internal override bool EndExecute()
        {
            return true;
        }

        //<!-- command -->
        protected virtual void PrevExecute()
        {
            // Virtual so a derived page can change what Back does; here it only steps to the
            // previous page.
            finalize();
            mainViewModel.PreviewPage();
        }

        private void OkExecute()
        {
            finalize();
            mainViewModel.NextPage();
        }

        private void targetInitialize()
        {
            instrument = App.manager.getTargetManager().getTargetInstrument();
        }

        private void targetInitializeProperty()
        {
            // Cleared here and then set from the instrument by targetUpdateProperty, so two change
            // notifications fire per activation.
            ImageSourcePath = "";
        }

        private void targetUpdateProperty()
        {
            ImageSourcePath = instrument.getToolImageFilePath();
        }
        #endregion

        #region <!-- Property -->

        public string ImageSourcePath
        {
            get { return imageSourcePath; }
            set
            {
                imageSourcePath = value;
                RaisePropertyChanged("ImageSourcePath");
            }
        }

        public bool CanPrevExecuteFlag
        {
            get { return canPrevExecuteFlag; }
            set
            {
                canPrevExecuteFlag = value;
                RaisePropertyChanged("CanPrevExecuteFlag");
            }
        }

        public bool CanOkExecuteFlag
        {
            get { return canOkExecuteFlag; }
            set
            {
                canOkExecuteFlag = value;
                RaisePropertyChanged("CanOkExecuteFlag");
            }
        }
        #endregion

        #region <!-- ICommand -->

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public DelegateCommand PrevCommand
        {
            get
            {
                if (prevCommand == null)
                {
                    prevCommand = new DelegateCommand(PrevExecute, CanPrevExecute);
                }
                return prevCommand;
            }
        }

        private bool CanPrevExecute()
        {
            return true;
        }

        public DelegateCommand OKCommand
        {
            get
            {
                if (okCommand == null)
                {
                    okCommand = new DelegateCommand(OkExecute, CanOkExecute);
                }
                return okCommand;
            }
        }

        private bool CanOkExecute()
        {
            return true;
        }
        #endregion

    }
}
