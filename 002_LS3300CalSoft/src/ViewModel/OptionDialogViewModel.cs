/*
 * Backs an options dialog with a fixed font size list, several check flags, a two-way link between
 * a bool and a display string for the rate type, an error threshold kept within 0 to 100, and a
 * flag derived from the file name confirmation mode. Active resets the close and result flags and
 * the threshold, refills both lists, then re-derives the selection string and the confirmation
 * flag. OK sets IsResultOk before marking the dialog closed, while Cancel only marks it closed. A
 * caller reading IsResultOk once IsClosed turns true can therefore tell the two apart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LS3300CalSoft.Properties;

namespace LS3300CalSoft.ViewModel {
    public class OptionDialogViewModel : ViewModelBase
    {

        #region <!-- Global definition (coding rule) -->
        #endregion

        #region <!-- Global variable definition (coding rule) -->

        private const Int32 DEFALUTOFTHRESOHOLD = 70;   //Default of tolerance threshold
        private const Int32 MINIMUMOFTHRESOHOLD = 0;    //Minimum of tolerance threshold
        private const Int32 MAXIMUMOFTHRESOHOLD = 100;  //Maximum of tolerance threshold

        /// <summary>
        /// Maps the rate-type bool to its display string: false gives the generated value rate
        /// title, true the tolerance rate title. The Selected setter maps the string back.
        /// </summary>
        private readonly Dictionary<bool, string> SelectStringList = new Dictionary<bool, string>()
        {
            {false, Resources.titleOfGeneratedValueRate},
            {true, Resources.titleOfToleranceRate}
        };
        
        private ObservableCollection<double> fontSizeList;  //target file font size list
        /// <summary>
        /// 18 is one of the sizes updateProperty puts in the list, and Active never resets it, so a
        /// later choice survives reactivation.
        /// </summary>
        private double fontSizeSelect = 18;                 //target file font size select 

        private bool isClosed;

        /// <summary>
        /// This flag, checkJudge, checkErrorValueView and checkErrorStop are untouched by
        /// initializeProperty and updateProperty, so they keep their last value on this instance
        /// across activations.
        /// </summary>
        private bool checkTolerance;

        private bool checkSpecorAbs;
        private bool checkJudge;
        private string selected = "";
        private ObservableCollection<string> selectList;

        private bool checkErrorValueView;

        private bool checkErrorStop;
        private Int32 errorThreshold = DEFALUTOFTHRESOHOLD;

        private bool checkFileNameConfirmationDialogUnshown;

        /// <summary>
        /// Cleared on each Active and set only by OKExecute.
        /// </summary>
        private bool isResultOk;

        #endregion

        #region <!-- Local variable definition (coding rule) -->

        private DelegateCommand oKCommand;
        private DelegateCommand cancelCommand;
        #endregion

        #region constructor/destructor
 
        //<!-- constructor -->
        public OptionDialogViewModel(MainWindowViewModel main) : base(main)
        {
        }

        #endregion

        #region <!-- Method (implemention order is "declaration order") -->

        /// <summary>
        /// When CanActive refuses, nothing is reinitialized and the previous property values stay
        /// in place.
        /// </summary>
        public override bool Active()
        {
            if(CanActive() == false)
            {
                return false;
            }

            initialize();
            return true;
        }

        //<!-- initialize -->
        protected override void initialize()
        {
           initializeProperty();
           updateProperty();
        }

        //<!-- finalize -->
        protected override void finalize()
        {
            IsClosed = true;
        }

        //<!--command -->
        private void OKExecute()
        {
            // IsResultOk is set before finalize raises IsClosed, so anything reacting to the
            // IsClosed change already sees the OK result.
            IsResultOk = true;
            finalize();
        }

        private void CancelExecute()
        {
            finalize();
        }

        //<!-- Initial property settings -->
        private void initializeProperty()
        {
            IsClosed = false;
            IsResultOk = false;
            ErrorThreshold = DEFALUTOFTHRESOHOLD;
        }

        private void updateProperty()
        {
            // Eleven sizes from 10 to 30 in steps of 2. A new collection is assigned on each
            // activation, so the FontSizeList notification fires every time.
            ObservableCollection<double> fontsize_list
                = new ObservableCollection<double>() {10, 12, 14, 16, 18, 20 ,22, 24, 26, 28, 30};
            FontSizeList = fontsize_list;

            ObservableCollection<string> select_list
                = new ObservableCollection<string>() {Resources.titleOfGeneratedValueRate, Resources.titleOfToleranceRate};
            SelectList = select_list;

            // Re-derives the display string from the current bool; for example, true selects the
            // tolerance rate title. The Selected setter then writes the same bool back.
            Selected = SelectStringList[CheckSpecorAbs];

            // True for any mode other than ShownEveryTime, false only for ShownEveryTime.
            CheckFileNameConfirmationDialogUnshown = (FileNameConfirmationDialogShowMode != eFileNameConfirmationDialogShowMode.ShownEveryTime);
        }

        #endregion

        #region <!-- Property -->
        public ObservableCollection<double> FontSizeList
        {
            get { return fontSizeList; }
            set
            {
                fontSizeList = value;
                RaisePropertyChanged("FontSizeList");
            }
        }

        public double FontSizeSelect
        {
            get { return fontSizeSelect;}
            set {
                fontSizeSelect = value;
                RaisePropertyChanged("FontSizeSelect");
            }
        }

        public bool IsClosed
        {
            get {return isClosed;}
            set
            {
                isClosed = value;
                RaisePropertyChanged("IsClosed");
            }
        }

        public bool CheckTolerance
        {
            get { return checkTolerance; }
            set
            {
                checkTolerance = value;
                RaisePropertyChanged("CheckTolerance");
            }
        }

        /// <summary>
        /// Raises no notification of its own; the change reaches the view through Selected, which
        /// raises "Selected".
        /// </summary>
        public bool CheckSpecorAbs
        {
            get { return checkSpecorAbs; }
            set
            {
                checkSpecorAbs = value;
                Selected = SelectStringList[CheckSpecorAbs];
            }
        }

        public bool CheckJudge
        {
            get { return checkJudge; }
            set
            {
                checkJudge = value;
                RaisePropertyChanged("CheckJudge");
            }
        }

        public ObservableCollection<string> SelectList
        {
            get { return selectList; }
            set
            {
                selectList = value;
                RaisePropertyChanged("SelectList");
            }
        }

        public string Selected
        {
            get { return selected; }
            set
            {
                selected = value;
                RaisePropertyChanged("Selected");
                // Writes the field, not the property, so the two setters don't call each other
                // without end. Any string other than the tolerance rate title, including an empty
                // one, gives false.
                checkSpecorAbs = (selected == Resources.titleOfToleranceRate);
            }
        }

        public bool CheckErrorValueView
        {
            get { return checkErrorValueView; }
            set
            {
                checkErrorValueView = value;
                RaisePropertyChanged("CheckErrorValueView");
            }
        }

        public bool CheckErrorStop
        {
            get { return checkErrorStop; }
            set
            {
                checkErrorStop = value;
                RaisePropertyChanged("CheckErrorStop");
            }
        }

        /// <summary>
        /// Values outside 0 to 100 are dropped without notification: setting 150 while it holds 70
        /// leaves 70. The bounds 0 and 100 themselves are accepted.
        /// </summary>
        public Int32 ErrorThreshold
        {
            get { return errorThreshold; }
            set
            {
                // As it is a guaranteed range, return unchanged
                if(MINIMUMOFTHRESOHOLD > value || MAXIMUMOFTHRESOHOLD < value)
                    return;

                errorThreshold = value;
                RaisePropertyChanged("ErrorThreshold");
            }
        }

        public bool CheckFileNameConfirmationDialogUnshown
        {
            get { return checkFileNameConfirmationDialogUnshown; }
            set
            {
                checkFileNameConfirmationDialogUnshown = value;
                RaisePropertyChanged("CheckFileNameConfirmationDialogUnshown");
            }
        }

        public bool IsResultOk
        {
            get { return isResultOk; }
            set
            {
                isResultOk = value;
                RaisePropertyChanged("IsResultOk");
            }
        }
        #endregion

        #region <!-- ICommand -->
        /// <summary>
        /// Created on first read and reused afterwards. CanOKExecute always allows it, as
        /// CanCancelExecute does for Cancel.
        /// </summary>
        public DelegateCommand OKCommand
        {
            get
            {
                if (oKCommand == null)
                {
                    oKCommand = new DelegateCommand(OKExecute, CanOKExecute);
                }
                return oKCommand;
            }
        }
        
        private bool CanCancelExecute()
        {
            return true;
        }
        
        public DelegateCommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new DelegateCommand(CancelExecute, CanCancelExecute);
                }
                return cancelCommand;
            }
        }
        
        private bool CanOKExecute()
        {
            return true;
        }

        #endregion
    }
}
