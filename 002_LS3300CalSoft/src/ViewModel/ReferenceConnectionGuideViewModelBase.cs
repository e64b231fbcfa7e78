/*
 * Drives a wizard page that pairs reference instruments with serial numbers, connects them, and
 * lets the user move on once the connection succeeds. Active picks instruments from the reference
 * manager for the given model names, up to five grid rows in total, and fills per-row arrays for
 * the grid. If every head row already has a defined serial, it starts connecting at once. Connect,
 * abort and disconnect commands and completion callbacks all feed changeState, a four-state
 * machine guarded by one lock object. changeState opens or closes the instruments, counts
 * completions until every instrument has reported, and then updates statuses, messages and button
 * flags. Rows are flattened: each instrument takes getMaxUnit consecutive row indices.
 */
using System;
using System.Collections.Generic;
using CalibrationClassLibrary;
using System.Collections.ObjectModel;
using System.Windows;

namespace LS3300CalSoft.ViewModel
{
    /// <summary>
    /// Receives completion callbacks through iLibraryObserver.notify, which instrumentsOpen
    /// registers on each instrument it opens.
    /// </summary>
    public class ReferenceConnectionGuideViewModelBase : ViewModelBase, iLibraryObserver
    {
        #region void member
        /// <summary>
        /// Instruments chosen by instrumentsInitialize, packed from index 0; slots at or past
        /// instrumentCount are null. Using the constant before its declaration is allowed because
        /// constants are resolved at compile time.
        /// </summary>
        private cReferenceInstrument[] instrument = new cReferenceInstrument[SIZEOFMAXINSTRUMENT];
        /// <summary>
        /// Caps both the number of instruments and the total grid rows, the sum of getMaxUnit, at
        /// five.
        /// </summary>
        private const int SIZEOFMAXINSTRUMENT = 5;
        /// <summary>
        /// Number of grid rows that instrumentsInitializeProperty resets; equal to the per-row
        /// array length.
        /// </summary>
        private const int SIZEOFMAXUNIT = 5;          
        /// <summary>
        /// Completion notifications received since the last ConnectButton. It is not reset on
        /// abort, so Disconnecting waits only for the instruments that have not yet reported.
        /// Example: three instruments, one reports, then abort; Disconnecting needs two more
        /// Complete events to reach 3.
        /// </summary>
        private int instrumentNotifycount = 0;
        /// <summary>
        /// Instruments actually taken; bounds every loop over the instrument array.
        /// </summary>
        private int instrumentCount = 0;
        /// <summary>
        /// Running sum of getMaxUnit over the taken instruments, used to keep the rows within five.
        /// </summary>
        private int instrumentUnit = 0;
        /// <summary>
        /// How many entries of instrumentModel instrumentsInitialize scans.
        /// </summary>
        private int instrumentNumber = 0;
        protected string[] instrumentModel;
        #endregion

        #region trans member
        /// <summary>
        /// Lock shared by the connect, abort and disconnect commands and by notify. It is created
        /// in initialize, so those paths need initialize to have run first, because lock on a null
        /// reference throws ArgumentNullException.
        /// </summary>
        private object threadSafeObject;
        /// <summary>
        /// Starts as Disconnect, the first enum member, value 0.
        /// </summary>
        private eViewModelState viewModelState = 0;
        #endregion

        #region private member

        /// <summary>
        /// Instruction text per state, looked up by getInstructionString and shown by setState;
        /// built from resource strings when the object is constructed.
        /// </summary>
        private Dictionary<eViewModelState, string> InstructionStringList = new Dictionary<eViewModelState, string>
        {
            {eViewModelState.Disconnect,    Properties.Resources.InfomationMessageOfWiring        + Properties.Resources.InfomationMessageOfSelectSerialNumber },
            {eViewModelState.Disconnecting, Properties.Resources.InfomationMessageOfDisconnecting + Properties.Resources.InfomationMessageOfPleaseWait},
            {eViewModelState.Connecting,    Properties.Resources.InfomationMessageOfConnecting    + Properties.Resources.InfomationMessageOfPleaseWait},
            {eViewModelState.Connect,        Properties.Resources.InfomationMessageOfNextBotton},
        };

        /// <summary>
        /// Inputs to changeState: Complete comes from notify, and the button events come from the
        /// commands.
        /// </summary>
        protected enum eViewModelEvent
        {
            ConnectButton,
            AbortButton,
            DisconnectButton,
            OkButton,
            Complete,
        }

        /// <summary>
        /// changeState moves Disconnect to Connecting; Connecting to Connect, Disconnect or
        /// Disconnecting; Disconnecting to Disconnect; and Connect to Disconnect.
        /// </summary>
        public enum eViewModelState
        {
            Disconnect,
            Disconnecting,
            Connecting,
            Connect,
        }

        /// <summary>
        /// Labels for single-unit rows, picked by getFunctionString from the functions the
        /// instrument reports.
        /// </summary>
        private Dictionary<eReferenceFunc, string> ReferenceDefiendFuncitonTable = new Dictionary<eReferenceFunc, string>
       {
            {eReferenceFunc.Reference_Voltage,           Properties.Resources.titleOfVoltage},
            {eReferenceFunc.Reference_Current,           Properties.Resources.titleOfCurrent},
            {eReferenceFunc.Reference_VoltageOrCurrent,  Properties.Resources.titleOfVoltageorCurrent},
        };
        #endregion

        #region property
        /// <summary>
        /// Default guide image; instrumentsUpdateImageSourcePath replaces it whenever at least one
        /// instrument is taken.
        /// </summary>
        private string  imageSourcePath = "Image/1_RefGuide.jpg";     
        private string referenceHeader = "";
        /// <summary>
        /// Per-row grid data, indexed by the flattened row number n; every per-row array has
        /// SIZEOFMAXINSTRUMENT slots.
        /// </summary>
        private eReferenceDefine[] referenceDefiend = new eReferenceDefine[SIZEOFMAXINSTRUMENT];
        private string[] referenceModel = new string[SIZEOFMAXINSTRUMENT];
        private string[] referenceFunction = new string[SIZEOFMAXINSTRUMENT];
        private string[] referenceSerialNumber = new string[SIZEOFMAXINSTRUMENT];
        private string[] referenceConnected = new string[SIZEOFMAXINSTRUMENT];
        /// <summary>
        /// Per-row USB serial choices; updateSerialNumberList fills only the head row of each
        /// instrument.
        /// </summary>
        private ObservableCollection<string>[] remoteUsbSerialNumberList = new ObservableCollection<string>[SIZEOFMAXINSTRUMENT];
        private string[] remoteUsbSerialNumberSelectedItem = new string[SIZEOFMAXINSTRUMENT];
        private Visibility[] visibilityRemoteUsbParameterFlag = new Visibility[SIZEOFMAXINSTRUMENT];
        private Visibility[] visibilityRemoteParameterFlag = new Visibility[SIZEOFMAXINSTRUMENT];
        /// <summary>
        /// Button defaults; updateControlAttribute overwrites all of these through setState once
        /// initialize runs.
        /// </summary>
        private Visibility visibilityConfirmExecuteFlag = Visibility.Hidden;
        private bool canConfirmExecuteFlag = true;
        private Visibility visibilityAbortExecuteFlag = Visibility.Hidden;
        private bool canAbortExecuteFlag = true;
        private Visibility  visibilityDisconnectExecuteFlag = Visibility.Hidden;
        private bool canDisconnectExecuteFlag = true;
        private bool canPrevExecuteFlag = false;
        private bool canOkExecuteFlag = false;
        /// <summary>
        /// Per-row focus flags; instrumentsUpdateFocused sets at most one of them to true.
        /// </summary>
        private bool[] isFocused = new bool[SIZEOFMAXINSTRUMENT];
        #endregion

        #region command
        private DelegateCommand confirmCommand;
        private DelegateCommand disconnectCommand;
        private DelegateCommand prevCommand;
        private DelegateCommand okCommand;
        #endregion

        /// <summary>
        /// The setter raises a change on every assignment, even when the value is unchanged;
        /// setState only assigns when the state differs.
        /// </summary>
        public eViewModelState ViewModelState
        {
            get
            {
                return this.viewModelState;
            }
            set
            {
                this.viewModelState = value;
                this.RaisePropertyChanged("ViewModelState");
            }

        }
        public string ImageSourcePath
        {
            set
            {
                this.imageSourcePath = value;
                this.RaisePropertyChanged("ImageSourcePath");
            }
            get
            {
                return this.imageSourcePath;
            }
        }
        public string ReferenceHeader
        {
            get
            {
                return this.referenceHeader;
            }
            set
            {
                this.referenceHeader = value;
                this.RaisePropertyChanged("ReferenceHeader");
            }
        }

        #region access variable
        /// <summary>
        /// Each element setter writes one slot and then raises a change for the whole array
        /// property. The array properties' own setters raise nothing, and a plain array does not
        /// notify when an element is replaced.
        /// </summary>
        private void setReferenceDefiend(int i, eReferenceDefine value)
        {
            this.ReferenceDefiend[i] = value;
            this.RaisePropertyChanged("ReferenceDefiend");
        }
        private eReferenceDefine getReferenceDefiend(int i)
        {
            return this.ReferenceDefiend[i];
        }
        private void setReferenceModel(int i, string value)
        {
            this.ReferenceModel[i] = value;
            this.RaisePropertyChanged("ReferenceModel");
        }
        private string getReferenceModel(int i)
        {
            return this.ReferenceModel[i];
        }
        private void setReferenceFunction(int i, string value)
        {
            this.ReferenceFunction[i] = value;
            this.RaisePropertyChanged("ReferenceFunction");
        }
        private void setReferenceSerialNumber(int i, string value)
        {
            this.ReferenceSerialNumber[i] = value;
            this.RaisePropertyChanged("ReferenceSerialNumber");
        }
        private string getReferenceSerialNumber(int i)
        {
            return this.ReferenceSerialNumber[i];
        }
        private void setReferenceConnected(int i, string value)
        {
            this.ReferenceConnected[i] = value;
            this.RaisePropertyChanged("ReferenceConnected");
        }
        private string getReferenceConnected(int i)
        {
            return this.ReferenceConnected[i];
        }
        private void setRemoteUsbSerialNumberList(int i, ObservableCollection<string> value)
        {
            this.RemoteUsbSerialNumberList[i] = value;
            this.RaisePropertyChanged("RemoteUsbSerialNumberList");
        }
        private string getRemoteUsbSerialNumberSelectedItem(int i)
        {
            return this.RemoteUsbSerialNumberSelectedItem[i];
        }
        private void setRemoteUsbSerialNumberSelectedItem(int i, string value)
        {
            this.RemoteUsbSerialNumberSelectedItem[i] = value;
            this.RaisePropertyChanged("RemoteUsbSerialNumberSelectedItem");
        }
        private void setVisibilityRemoteUsbParameterFlag(int i, Visibility value)
        {
            this.VisibilityRemoteUsbParameterFlag[i] = value;
            this.RaisePropertyChanged("VisibilityRemoteUsbParameterFlag");
        }
        private void setVisibilityRemoteParameterFlag(int i, Visibility value)
        {
            this.VisibilityRemoteParameterFlag[i] = value;
            this.RaisePropertyChanged("VisibilityRemoteParameterFlag");
        }
        private void setReferenceFocused(int i, bool value)
        {
            this.IsFocused[i] = value;
            this.RaisePropertyChanged("IsFocused");
        }
        #endregion

        #region use Datagrid
        /// <summary>
        /// These return the arrays themselves; their setters swap the whole array without raising a
        /// change, unlike the element setters above.
        /// </summary>
        public eReferenceDefine[] ReferenceDefiend
        {
            get
            {
                return this.referenceDefiend;
            }
            set
            {
                this.referenceDefiend = value;
            }
        }
        public string[] ReferenceModel
        {
            get
            {
                return this.referenceModel;
            }
            set
            {
                this.referenceModel = value;
            }
        }
        public string[] ReferenceFunction
        {
            get
            {
                return this.referenceFunction;
            }
            set
            {
                this.referenceFunction = value;
            }
        }
        public string[] ReferenceSerialNumber
        {
            get
            {
                return this.referenceSerialNumber;
            }
            set
            {
                this.referenceSerialNumber = value;
            }
        }
        public string[] ReferenceConnected
        {
            get
            {
                return this.referenceConnected;
            }
            set
            {
                this.referenceConnected = value;
            }
        }
        public ObservableCollection<string>[] RemoteUsbSerialNumberList
        {
            get
            {
                return this.remoteUsbSerialNumberList;
            }
            set
            {
                this.remoteUsbSerialNumberList = value;

            }
        }
        public string[] RemoteUsbSerialNumberSelectedItem
        {
            get
            {
                return this.remoteUsbSerialNumberSelectedItem;
            }
            set
            {
                this.remoteUsbSerialNumberSelectedItem = value;
            }
        }
        public Visibility[] VisibilityRemoteUsbParameterFlag
        {
            get 
            {
                return this.visibilityRemoteUsbParameterFlag;
            }
            set
            {
                this.visibilityRemoteUsbParameterFlag = value;
            }
        }
        public Visibility[] VisibilityRemoteParameterFlag
        {
            get
            {
                return this.visibilityRemoteParameterFlag;
            }
            set
            {
                this.visibilityRemoteParameterFlag = value;
            }
        }
        #endregion

        #region execute flag
        /// <summary>
        /// Button visibility and enable flags, set per state by updateControlAttribute; each setter
        /// raises a change.
        /// </summary>
        public Visibility VisibilityConfirmExecuteFlag
        {
            get
            {
                return this.visibilityConfirmExecuteFlag;
            }
            set
            {
                this.visibilityConfirmExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityConfirmExecuteFlag");
            }
        }
        public bool CanConfirmExecuteFlag
        {
            get
            {
                return this.canConfirmExecuteFlag;
            }
            set
            {
                this.canConfirmExecuteFlag = value;
                this.RaisePropertyChanged("CanConfirmExecuteFlag");
            }
        }
        public Visibility VisibilityAbortExecuteFlag
        {
            get
            {
                return this.visibilityAbortExecuteFlag;
            }
            set
            {
                this.visibilityAbortExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityAbortExecuteFlag");
            }
        }
        public bool CanAbortExecuteFlag
        {
            get 
            {
                return this.canAbortExecuteFlag;
            }
            set
            {
                this.canAbortExecuteFlag = value;
                this.RaisePropertyChanged("CanAbortExecuteFlag");
            }
        }
        public Visibility VisibilityDisconnectExecuteFlag
        {
            get
            {
                return this.visibilityDisconnectExecuteFlag;
            }
            set
            {
                this.visibilityDisconnectExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityDisconnectExecuteFlag");
            }
        }
        public bool CanDisconnectExecuteFlag
        {
            get
            {
                return this.canDisconnectExecuteFlag;
            }
            set
            {
                this.canDisconnectExecuteFlag = value;
                this.RaisePropertyChanged("CanDisconnectExecuteFlag");
            }
        }
        public bool CanPrevExecuteFlag
        {
            get
            {
                return this.canPrevExecuteFlag;
            }
            set
            {
                this.canPrevExecuteFlag = value;
                this.RaisePropertyChanged("CanPrevExecuteFlag");
            }
        }
        public bool CanOkExecuteFlag
        {
            get
            {
                return this.canOkExecuteFlag;
            }
            set
            {
                this.canOkExecuteFlag = value;
                this.RaisePropertyChanged("CanOkExecuteFlag");
            }
        }

        /// <summary>
        /// Unlike the other array properties, this setter raises a change when the whole array is
        /// replaced.
        /// </summary>
        public bool[] IsFocused
        {
            get
            {
                return this.isFocused;
            }
            set
            {
                this.isFocused = value;
                this.RaisePropertyChanged("IsFocused");
            }
        }
        #endregion

        #region command definition
        /// <summary>
        /// Commands are created on first access. Their can-execute methods always return true, so
        /// enabling is expressed by the Can…ExecuteFlag properties instead.
        /// </summary>
        public DelegateCommand ConfirmCommand
        {
            get
            {
                if (this.confirmCommand == null)
                {
                    this.confirmCommand = new DelegateCommand(this.ConfirmExecute, this.CanConfirmExecute);
                }
                return this.confirmCommand;
            }
        }
        private Boolean CanConfirmExecute()
        {
            return true;
        }
        public DelegateCommand DisconnectCommand
        {
            get
            {
                if (this.disconnectCommand == null)
                {
                    this.disconnectCommand = new DelegateCommand(this.DisconnectExecute, this.CanDisconnectExecute);
                }
                return this.disconnectCommand;
            }
        }
        private Boolean CanDisconnectExecute()
        {
            return true;
        }
        public DelegateCommand PrevCommand
        {
            get
            {
                if (this.prevCommand == null)
                {
                    this.prevCommand = new DelegateCommand(this.PrevExecute, this.CanPrevExecute);
                }
                return this.prevCommand;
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
                if (this.okCommand == null)
                {
                    this.okCommand = new DelegateCommand(this.OkExecute, this.CanOkExecute);
                }
                return this.okCommand;
            }
        }
        private bool CanOkExecute()
        {
            return true;
        }

        #endregion

        #region constructor/destructor
        /// <summary>
        /// Keeps the caller's model array itself, because the freshly allocated array is replaced
        /// at once. instrumentsInitialize reads model[0] to model[num - 1], so num must not exceed
        /// the array's length.
        /// </summary>
        public ReferenceConnectionGuideViewModelBase(int num, string[] model, MainWindowViewModel main) : base(main)
        {
            this.instrumentNumber = num;
            this.instrumentModel = new string[num];
            this.instrumentModel = model;
        }

        #endregion

        #region override
        /// <summary>
        /// Returns false without touching the page when no instrument matches. Otherwise it resets
        /// the page and, when no head row still needs a serial, starts connecting immediately, as
        /// if the connect button had been pressed.
        /// </summary>
        public override Boolean Active()
        {
            if (!this.CanActive()) return false;

            this.initialize();

            if (this.instrumentsIsAutoConfirm())
            {
                this.ConfirmExecute();
            }

            return true;
        }
        /// <summary>
        /// Runs instrumentsInitialize only for its count, so a successful Active scans the manager
        /// twice, once here and once in initialize.
        /// </summary>
        public override Boolean CanActive()
        {
            if (this.instrumentsInitialize() <= 0) return false;
            return true;
        }

        /// <summary>
        /// The order matters. Rows are cleared before instrumentsUpdateProperty fills them, and
        /// open instruments are closed before the grid is rebuilt. Focus is chosen from the filled
        /// ReferenceDefiend values. setState runs last so it applies Disconnect's buttons and
        /// instruction, even when the state is already Disconnect.
        /// </summary>
        protected override void initialize()
        {
            this.threadSafeObject = new object();


            this.instrumentsInitialize();
            this.instrumentsInitializeProperty();
            this.instrumentsClose();
            this.instrumentsUpdateProperty();
            this.instrumentsUpdateFocused();

            this.instrumentsUpdateImageSourcePath();

            this.setState(eViewModelState.Disconnect);
        }
        /// <summary>
        /// Detaches observers but leaves the connections open, since instrumentsFinalize defaults
        /// next to true.
        /// </summary>
        protected override void finalize()
        {
            this.instrumentsFinalize();
        }
        /// <summary>
        /// Decides whether the application may end now. While a connect or abort is in progress, it
        /// sets the terminating flag and returns false; the remaining Complete events then reach
        /// changeState, which sees the flag and shuts down. Connecting also aborts the instruments.
        /// In Connect it shuts the manager down and returns true; in Disconnect it simply returns
        /// true.
        /// </summary>
        internal override Boolean EndExecute()
        {
            Boolean ret = true;

            switch (this.ViewModelState)
            {
                case eViewModelState.Disconnecting:
                    {
                        this.mainViewModel.setTerminatingFlag();
                        ret = false;
                    } break;
                case eViewModelState.Connecting:
                    {
                        this.mainViewModel.setTerminatingFlag();
                        this.instrumentsAbort();
                        ret = false;
                    } break;
                case eViewModelState.Connect:
                    {
                        App.manager.shutdown();
                    } break;
            }

            return ret;
        }
        #endregion

        #region execute command
        /// <summary>
        /// Has an effect only in Disconnect; changeState ignores ConnectButton in every other
        /// state.
        /// </summary>
        protected virtual void ConfirmExecute()
        {
            lock (threadSafeObject)
            {
                this.changeState(eViewModelEvent.ConnectButton);            
            }
        }
        protected virtual void AbortExecute()
        {
            lock (threadSafeObject)
            {
                this.changeState(eViewModelEvent.AbortButton);      
            }
        }
        /// <summary>
        /// During Connecting, updateControlAttribute shows and enables only the Disconnect button,
        /// so here it acts as abort. The state check runs outside the lock.
        /// </summary>
        protected virtual void DisconnectExecute()
        {
            if (eViewModelState.Connecting == this.ViewModelState)
            {
                this.AbortExecute();
                return;
            }

            lock (threadSafeObject)
            {
                this.changeState(eViewModelEvent.DisconnectButton);  
            }
        }
        /// <summary>
        /// Closes the instruments before going back (next is false), unlike OkExecute.
        /// </summary>
        protected virtual void PrevExecute()
        {
            this.instrumentsFinalize(false);
            this.mainViewModel.PreviewPage();
            return;
        }
        /// <summary>
        /// Detaches observers but keeps the instruments open for the next page.
        /// </summary>
        protected virtual void OkExecute()
        {
            this.finalize();
            this.mainViewModel.NextPage();
            return;
        }
        #endregion

        #region iLibraryObserver interface members
        /// <summary>
        /// Each call counts as one instrument's completion. factor and n are ignored, so
        /// completions are counted, not matched to particular instruments.
        /// </summary>
        public void notify(int factor, uint n)
        {
            lock (threadSafeObject)
            {
                this.changeState(eViewModelEvent.Complete);
            }
        }
        #endregion

        #region auto function
        /// <summary>
        /// An event not handled in the current state leaves the state unchanged, but setState still
        /// runs and refreshes the buttons and instruction. When the terminating flag is set, the
        /// final completion shuts down and returns before setState.
        /// </summary>
        protected virtual void changeState(eViewModelEvent ev)
        {
            var newState = this.ViewModelState;

            switch (this.ViewModelState)
            {
                case eViewModelState.Disconnect:
                    {
                        if (eViewModelEvent.ConnectButton == ev)
                        {
                            // Reset before opening so the completions of this attempt are counted
                            // from zero.
                            this.instrumentNotifycount = 0;
                            // instrumentsOpen first copies the user's serial choices into the
                            // instruments, then opens each one with this object as observer.
                            this.instrumentsOpen();
                            this.setReportMessage("", false);
                            newState = eViewModelState.Connecting;
                        }
                    } break;
                case eViewModelState.Disconnecting:
                    {
                        if (ev == eViewModelEvent.Complete)
                        {
                            this.instrumentNotifycount++;

                            // Waits until the completions reach instrumentCount. With two
                            // instruments, the first Complete leaves the state as it is and the
                            // second finishes the abort.
                            if (this.instrumentNotifycount >= this.instrumentCount)
                            {
                                if (this.mainViewModel.getTerminatingFlag())
                                {
                                    App.manager.shutdown();
                                    mainViewModel.callApplicationShutdown();
                                    return;
                                }

                                // Statuses are read before instrumentsClose, so isOpened still
                                // reflects each instrument's state from the attempt.
                                this.instrumentsUpdateConnectingStatus();
                                this.instrumentsUpdateSerialNumber();
                                this.instrumentsClose();
                                this.setReportMessage(Properties.Resources.ErrorMessageOfReferenceFounded, false);
                                this.instrumentsErrorReport();
                                // Undoes the instrumentsAbort call on every instrument before
                                // returning to Disconnect.
                                this.instrumentsClearAbort();
                                newState = eViewModelState.Disconnect;
                            }
                        }
                    } break;
                case eViewModelState.Connecting:
                    {
                        switch (ev)
                        {
                            case eViewModelEvent.Complete:
                                {
                                    this.instrumentNotifycount++;

                                    // Same counting rule as Disconnecting: nothing is decided
                                    // until every taken instrument has reported.
                                    if (this.instrumentNotifycount >= this.instrumentCount)
                                    {
                                        if (mainViewModel.getTerminatingFlag())
                                        {
                                            App.manager.shutdown();
                                            mainViewModel.callApplicationShutdown();
                                            return;
                                        }
                                        this.instrumentsUpdateConnectingStatus();
                                        this.instrumentsUpdateSerialNumber();

                                        // One instrument with a return value other than NO_ERROR
                                        // fails the whole attempt, and all instruments are closed,
                                        // not just the failing one.
                                        if (this.instrumentsIsError())
                                        {
                                            this.instrumentsClose();
                                            this.setReportMessage(Properties.Resources.ErrorMessageOfReferenceFounded, false);
                                            this.instrumentsErrorReport();
                                            newState = eViewModelState.Disconnect;
                                        }
                                        else
                                        {
                                            // On success the instruments stay open with this
                                            // object still attached as observer.
                                            this.setReportMessage(Properties.Resources.ResultMessageOfConnected, false);
                                            newState = eViewModelState.Connect;
                                        }
                                    }
                                } break;
                            case eViewModelEvent.AbortButton:
                                {
                                    // Abort moves to Disconnecting, and the outstanding
                                    // completions are then awaited there.
                                    this.instrumentsAbort();
                                    newState = eViewModelState.Disconnecting;
                                } break;
                        }
                    } break;
                case eViewModelState.Connect:
                    {
                        switch (ev)
                        {
                            case eViewModelEvent.DisconnectButton:
                                {
                                    // Disconnecting from Connect is immediate: no completions are
                                    // awaited.
                                    this.instrumentsCleareConnectingStatus();
                                    this.instrumentsClose();
                                    this.setReportMessage(Properties.Resources.ResultMessageOfDisonnected, false);
                                    newState = eViewModelState.Disconnect;
                                } break;
                        }
                    } break;
            }

            this.setState(newState);
        }

        /// <summary>
        /// Always refreshes the button flags, and replaces the instruction only when a non-empty
        /// one exists for the state.
        /// </summary>
        protected void setState(eViewModelState st)
        {
            if (this.ViewModelState != st)
            {
                this.ViewModelState = st;
            }

            this.updateControlAttribute();
            // The state is passed as an int and cast back inside getInstructionString; an empty
            // result leaves the current instruction shown.
            string message = this.getInstructionString((int)st);

            if (message != null && message != "")
            {
                this.setInstructionMessage(message);
            }
        }

        /// <summary>
        /// The abort button stays hidden and disabled in every state; during Connecting the
        /// Disconnect button is the one that aborts. Prev is enabled in Disconnect and Connect, and
        /// Ok only in Connect.
        /// </summary>
        protected virtual void updateControlAttribute()
        {
            switch (this.ViewModelState)
            {
                case eViewModelState.Disconnect:
                    {
                        this.VisibilityConfirmExecuteFlag = Visibility.Visible;
                        this.CanConfirmExecuteFlag = true;
                        this.VisibilityAbortExecuteFlag = Visibility.Hidden;
                        this.CanAbortExecuteFlag = false;
                        this.VisibilityDisconnectExecuteFlag = Visibility.Hidden;
                        this.CanDisconnectExecuteFlag = false;
                        this.CanPrevExecuteFlag = true;
                        this.CanOkExecuteFlag = false;

                    } break;
                case eViewModelState.Disconnecting:
                    {
                        // Disconnect stays visible but disabled while the abort completes, so no
                        // further events come from the buttons.
                        this.VisibilityConfirmExecuteFlag = Visibility.Hidden;
                        this.CanConfirmExecuteFlag = false;
                        this.VisibilityAbortExecuteFlag = Visibility.Hidden;
                        this.CanAbortExecuteFlag = false;
                        this.VisibilityDisconnectExecuteFlag = Visibility.Visible;
                        this.CanDisconnectExecuteFlag = false;
                        this.CanPrevExecuteFlag = false;
                        this.CanOkExecuteFlag = false;

                    } break;
                case eViewModelState.Connecting:
                    {
                        this.VisibilityConfirmExecuteFlag = Visibility.Hidden;
                        this.CanConfirmExecuteFlag = false;
                        this.VisibilityAbortExecuteFlag = Visibility.Hidden;
                        this.CanAbortExecuteFlag = false;
                        this.VisibilityDisconnectExecuteFlag = Visibility.Visible;
                        this.CanDisconnectExecuteFlag = true;
                        this.CanPrevExecuteFlag = false;
                        this.CanOkExecuteFlag = false;

                    } break;
                case eViewModelState.Connect:
                    {
                        this.VisibilityConfirmExecuteFlag = Visibility.Hidden;
                        this.CanConfirmExecuteFlag = false;
                        this.VisibilityAbortExecuteFlag = Visibility.Hidden;
                        this.CanAbortExecuteFlag = false;
                        this.VisibilityDisconnectExecuteFlag = Visibility.Visible;
                        this.CanDisconnectExecuteFlag = true;
                        this.CanPrevExecuteFlag = true;
                        this.CanOkExecuteFlag = true;

                    } break;
            }
            return;
        }

        /// <summary>
        /// Only the head row of each instrument (j == 0) gets a USB list, but n still advances for
        /// every unit so row indices stay aligned. Example: instruments with 3 and 1 units refresh
        /// rows 0 and 3.
        /// </summary>
        protected void updateSerialNumberList()
        {
            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                for (int j = 0; j < this.instrument[i].getMaxUnit(); ++j, ++n)
                {
                    if (j != 0) continue;
                    this.instrument[i].searchUsbInstrument();
                    // The current choice is read before the list is replaced and written back
                    // after, so the row keeps its selection across the refresh.
                    string serial = this.getRemoteUsbSerialNumberSelectedItem(n);
                    ObservableCollection<string> list = new ObservableCollection<string>();
                    for (int k = 0; k < this.instrument[i].getUsbSerialNumberCount(); ++k)
                    {
                        list.Add(this.instrument[i].getUsbSerialNumber(k));
                    }
                    this.setRemoteUsbSerialNumberList(n, list);
                    this.setRemoteUsbSerialNumberSelectedItem(n, serial);
                }
            }
            return;
        }

        /// <summary>
        /// Rebuilds the instrument list from scratch, in the order of the model names, and returns
        /// how many instruments were taken. A result of 0 makes CanActive fail.
        /// </summary>
        protected int instrumentsInitialize()
        {
            for (int i = 0; i < SIZEOFMAXINSTRUMENT; ++i)
            {
                this.instrument[i] = null;
            }

            this.instrumentCount = 0;
            this.instrumentUnit = 0;

            // instrument
            for (int j = 0; j < this.instrumentNumber; j++)
            {
                this.instrumentCount = this.instrumentInitialize(this.instrumentCount, this.instrumentModel[j]);
            }

            return this.instrumentCount;
        }
        /// <summary>
        /// Appends, from index n, every manager entry of this model whose unit 0 is not ignored and
        /// whose units fit the five-row budget, and returns the next free index. An instrument that
        /// does not fit is skipped, so a smaller later one can still fit. Example: instruments with
        /// 3 then 2 units fill five rows; a further 1-unit instrument would make 6 and is skipped.
        /// </summary>
        protected int instrumentInitialize(int n, string model)
        {
            cReferenceManager manager = App.manager.getReferenceManager();

            for (int i = 0; i < manager.getReferenceInstrumentCount(); ++i)
            {
                cReferenceInstrument inst = manager.getReferenceInstrument(i);
                // An ignored unit 0 excludes the whole instrument, not just its first row.
                if (inst.isIgnored(0)) continue;
                if (inst.getDefinedModel() != model) continue;

                int max = inst.getMaxUnit();
                if (max <= 0) continue;
                if (this.instrumentUnit + max > SIZEOFMAXINSTRUMENT) continue;
                if (n >= SIZEOFMAXINSTRUMENT) continue;

                // The caller passes instrumentCount as n and reassigns it from the return value,
                // while instrumentUnit is updated here directly.
                this.instrument[n++] = inst;
                this.instrumentUnit += max;
            }
            return n;
        }
        protected void instrumentsOpen()
        {
            this.instrumentsSetParameter();

            for (int i = 0; i < this.instrumentCount; ++i)
            {
                // The observer index is the instrument index i, not the grid row index.
                this.instrument[i].setObserver(this, (uint)i);
                this.instrument[i].open(true);
            }
            return;
        }
        protected void instrumentsClose()
        {
            // Skips null slots and instruments that are not open, so it can run before anything
            // was opened, as initialize does.
            for (int i = 0; i < this.instrumentCount; ++i)
            {
                if (this.instrument[i] != null)
                {
                    if (this.instrument[i].isOpened())
                    {
                        // The observer is detached before close.
                        this.instrument[i].clearObserver();
                        this.instrument[i].close();
                    }
                }
            }
            return;
        }
        protected void instrumentsAbort()
        {
            // Applied to every taken instrument, whether or not it is open.
            for (int i = 0; i < this.instrumentCount; ++i)
            {
                this.instrument[i].abort();
            }
            return;
        }
        protected void instrumentsClearAbort()
        {
            for (int i = 0; i < this.instrumentCount; ++i)
            {
                this.instrument[i].clearAbort();
            }
            return;
        }
        /// <summary>
        /// Checks every instrument and returns true if any returned a value other than NO_ERROR.
        /// </summary>
        protected bool instrumentsIsError()
        {
            Boolean ret = false;
            for (int i = 0; i < this.instrumentCount; ++i)
            {
                if (this.instrument[i].getReturnValue() != cLibraryManager.NO_ERROR)
                {
                    ret = true;
                }
            }
            return ret;
        }
        /// <summary>
        /// Reports the error string of each failing instrument with the flag true, after
        /// changeState sets the heading message with false.
        /// </summary>
        protected void instrumentsErrorReport()
        {
            for (int i = 0; i < this.instrumentCount; ++i)
            {
                if (this.instrument[i].getReturnValue() != cLibraryManager.NO_ERROR)
                {
                    this.setReportMessage(ErrorMessage.GetErrorString(this.instrument[i].getReturnValue()), true);
                }
            }
            return;
        }
        /// <summary>
        /// Reports the structure-error resource message with the flag true.
        /// </summary>
        protected void instrumentsErrorStructure()
        {
            this.setReportMessage(Properties.Resources.ErrorMessageOfStructureError, true);
            return;
        }
        /// <summary>
        /// Calls initializeConfiguration only on instruments that are open.
        /// </summary>
        protected void instrumentsConfiguration()
        {
            for (int i = 0; i < this.instrumentCount; ++i)
            {
                if (this.instrument[i].isOpened())
                {
                    this.instrument[i].initializeConfiguration();
                }
            }
        }
        /// <summary>
        /// With next false (going back), everything is closed first. With next true (going
        /// forward), the connections stay open and only open instruments have their observer
        /// detached.
        /// </summary>
        protected void instrumentsFinalize(bool next = true)
        {
            if (!next)
            {
                this.instrumentsClose();
            }

            for (int i = 0; i < this.instrumentCount; ++i)
            {
                if (this.instrument[i].isOpened())
                {
                    this.instrument[i].clearObserver();
                }
            }

            return;
        }
        /// <summary>
        /// Clears all five rows. Each row defaults to Reference_Ignore with empty text and hidden
        /// inputs, so rows beyond the taken instruments' units stay blank.
        /// </summary>
        protected void instrumentsInitializeProperty()
        {
            for (int i = 0; i < SIZEOFMAXUNIT; ++i)
            {
                this.setVisibilityRemoteUsbParameterFlag(i, Visibility.Hidden);
                this.setVisibilityRemoteParameterFlag(i, Visibility.Hidden);
                this.setReferenceConnected(i, "");
                this.setReferenceDefiend(i, eReferenceDefine.Reference_Ignore);
                this.setReferenceFunction(i, "");
                this.setReferenceModel(i, "");
                this.setReferenceSerialNumber(i, "");
                this.setRemoteUsbSerialNumberSelectedItem(i, "");
                this.setReferenceFocused(i, false);
            }
            this.setReportMessage("", false);
        }
        /// <summary>
        /// True when no instrument's head row is Reference_Null, that is, every head row already
        /// has a defined serial. Only unit 0 rows count, so extra units without a serial do not
        /// block auto-connect.
        /// </summary>
        protected Boolean instrumentsIsAutoConfirm()
        {
            Boolean ret = true;
            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                for (int j = 0; j < this.instrument[i].getMaxUnit(); ++j, ++n)
                {
                    if (j != 0) continue;
                    // Relies on instrumentsUpdateProperty having filled ReferenceDefiend, which
                    // initialize does before Active calls this.
                    if (this.getReferenceDefiend(n) != eReferenceDefine.Reference_Null) continue;

                    ret = false;
                }
            }
            return ret;
        }
        /// <summary>
        /// Fills each row from the instrument settings. The first row of each instrument gets the
        /// model name. The function column gets a unit label for multi-unit instruments or a
        /// function label for single-unit ones. Each row is then classed as Ignore, Define or Null,
        /// which decides which input is visible and which serial is shown.
        /// </summary>
        protected void instrumentsUpdateProperty()
        {
            Boolean top;
            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                top = true;
                for (int j = 0; j < this.instrument[i].getMaxUnit(); j++, n++)
                {
                    if (top)
                    {
                        top = false;
                        this.setReferenceModel(n, this.instrument[i].getDefinedModel());
                    }

                    if (this.instrument[i].getMaxUnit() > 1)
                    {
                        // Ignored units of a multi-unit instrument keep the empty label set by
                        // instrumentsInitializeProperty; the unit index must stay within
                        // getUnitNumberString's three labels.
                        if (!this.instrument[i].isIgnored(j))
                        {
                            this.setReferenceFunction(n, this.getUnitNumberString(j));
                        }
                    }
                    else
                    {
                        this.setReferenceFunction(n, this.getFunctionString(this.instrument[i]));
                    }

                    if (this.instrument[i].isIgnored(j))
                    {
                        this.setReferenceDefiend(n, eReferenceDefine.Reference_Ignore);
                        this.setReferenceSerialNumber(n, "");
                        this.setVisibilityRemoteUsbParameterFlag(n, Visibility.Hidden);
                        this.setVisibilityRemoteParameterFlag(n, Visibility.Hidden);
                        continue;
                    }
                    else if (this.instrument[i].isDefined(j))
                    {
                        // A defined row shows its stored serial in the remote-parameter input.
                        this.setReferenceDefiend(n, eReferenceDefine.Reference_Define);
                        this.setReferenceSerialNumber(n, this.instrument[i].getDefinedSerialNumber(j));
                        this.setVisibilityRemoteUsbParameterFlag(n, Visibility.Hidden);
                        this.setVisibilityRemoteParameterFlag(n, Visibility.Visible);
                    }
                    else
                    {
                        this.setReferenceDefiend(n, eReferenceDefine.Reference_Null);
                        // For USBTMC instruments only the head row uses the USB serial drop-down;
                        // the other units use the remote-parameter input, as do all rows of other
                        // interfaces.
                        if (this.instrument[i].getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
                        {
                            if (j == 0)
                            {
                                this.setVisibilityRemoteUsbParameterFlag(n, Visibility.Visible);
                                this.setVisibilityRemoteParameterFlag(n, Visibility.Hidden);
                            }
                            else
                            {
                                this.setVisibilityRemoteUsbParameterFlag(n, Visibility.Hidden);
                                this.setVisibilityRemoteParameterFlag(n, Visibility.Visible);
                            }
                        }
                        else
                        {
                            this.setVisibilityRemoteUsbParameterFlag(n, Visibility.Hidden);
                            this.setVisibilityRemoteParameterFlag(n, Visibility.Visible);
                        }
                        // A Null row starts with the serial currently connected on that unit.
                        this.setReferenceSerialNumber(n, this.instrument[i].getConnectedSerialNumber(j));
                    }
                }
            }
            // The header depends only on row 0's model: LS3300 labels the column by unit, and any
            // other model labels it by function.
            this.setReferenceHeader(this.getReferenceModel(0));
            return;
        }

        /// <summary>
        /// Focuses the first Reference_Null row in row order, skipping the remaining rows once one
        /// is found; nothing is focused when no row needs input. Inside the switch, continue moves
        /// to the next loop iteration, while break only leaves the switch.
        /// </summary>
        protected void instrumentsUpdateFocused()
        {
            Boolean focused = false;

            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                for (int j = 0; j < this.instrument[i].getMaxUnit(); j++, n++)
                {
                    if (focused) continue;

                    switch (this.getReferenceDefiend(n))
                    {
                        case eReferenceDefine.Reference_Ignore:
                            continue;

                        case eReferenceDefine.Reference_Null:
                            break;

                        case eReferenceDefine.Reference_Define:
                        default:
                            continue;
                    }

                    this.setReferenceFocused(n, true);

                    focused = true;
                }
            }
            return;
        }

        /// <summary>
        /// Only Null rows whose serial is still empty are filled from getConnectedSerialNumber; a
        /// value the user already entered is kept.
        /// </summary>
        protected void instrumentsUpdateSerialNumber()
        {
            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                for (int j = 0; j < this.instrument[i].getMaxUnit(); j++, n++)
                {
                    switch (this.getReferenceDefiend(n))
                    {
                        case eReferenceDefine.Reference_Ignore:
                            continue;

                        case eReferenceDefine.Reference_Null:
                            break;

                        case eReferenceDefine.Reference_Define:
                        default:
                            continue;
                    }
                    if (this.getReferenceSerialNumber(n) != string.Empty) continue;
                    this.setReferenceSerialNumber(n, this.instrument[i].getConnectedSerialNumber(j));
                }
            }
            return;
        }

        /// <summary>
        /// Compares every pair of non-empty rows across all five and returns true at the first
        /// equal pair. Example: rows "A", "", "A" return true at i 0, j 2. Each pair is visited in
        /// both orders, which changes only the work done, not the result.
        /// </summary>
        protected Boolean instrumentsCheckSerialNumberDuplication()
        {
            for (int i = 0; i < SIZEOFMAXINSTRUMENT; ++i)
            {
                string top = this.getReferenceSerialNumber(i);
                if (top == string.Empty) continue;

                for (int j = 0; j < SIZEOFMAXINSTRUMENT; ++j)
                {
                    string serial = this.getReferenceSerialNumber(j);
                    if (i == j) continue;
                    if (serial == string.Empty) continue;

                    if (top == serial) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Each instrument overwrites the path, so the last one wins; with no instruments the
        /// default path stays.
        /// </summary>
        protected void instrumentsUpdateImageSourcePath()
        {
            for (int i = 0; i < this.instrumentCount; i++)
            {
                this.ImageSourcePath = this.instrument[i].getImageFilePath(this.instrument[i].getRemoteInterface());
            }
        }
        /// <summary>
        /// Copies user input into the instruments for Null rows only; Ignore and Define rows keep
        /// their stored settings. instrumentsOpen calls this before opening so the instruments use
        /// the entered serials.
        /// </summary>
        protected void instrumentsSetParameter()
        {
            eReferenceDefine define;
            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                for (int j = 0; j < this.instrument[i].getMaxUnit(); j++, n++)
                {
                    define = this.getReferenceDefiend(n);
                    switch (define)
                    {
                        case eReferenceDefine.Reference_Ignore:
                            continue;

                        case eReferenceDefine.Reference_Null:
                            break;

                        case eReferenceDefine.Reference_Define:
                        default:
                            continue;
                    }

                    if (this.instrument[i].getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
                    {
                        if (j == 0)
                        {
                            // On the USB head row, the chosen serial is stored both as the defined
                            // serial and as the remote parameter.
                            this.instrument[i].setDefinedSerialNumber(j, this.getRemoteUsbSerialNumberSelectedItem(n));
                            this.instrument[i].setRemoteParameter(this.getRemoteUsbSerialNumberSelectedItem(n));
                        }
                        else
                        {
                            this.instrument[i].setDefinedSerialNumber(j, this.getReferenceSerialNumber(n));
                        }
                    }
                    else
                    {
                        this.instrument[i].setDefinedSerialNumber(j, this.getReferenceSerialNumber(n));
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Blanks the status column of every non-ignored row.
        /// </summary>
        protected void instrumentsCleareConnectingStatus()
        {
            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                for (int j = 0; j < this.instrument[i].getMaxUnit(); ++j, ++n)
                {
                    if (this.getReferenceDefiend(n) == eReferenceDefine.Reference_Ignore) continue;
                    this.setReferenceConnected(n, "");
                }
            }
            return;
        }
        /// <summary>
        /// Gives each non-ignored row one status, checked in this order. Not open gives Disconnect
        /// and a wrong model gives Mismatch. A unit that is not connected gives Disconnect. A
        /// serial mismatch gives Mismatch when the unit is defined, or when it is undefined but has
        /// a non-empty serial set. Anything else gives Match. The first two checks apply to the
        /// whole instrument, so all its rows share them.
        /// </summary>
        protected void instrumentsUpdateConnectingStatus()
        {
            eReferenceConnect connected = eReferenceConnect.Reference_Disconnect;

            for (int i = 0, n = 0; i < this.instrumentCount; ++i)
            {
                for (int j = 0; j < this.instrument[i].getMaxUnit(); ++j, ++n)
                {
                    if (this.getReferenceDefiend(n) == eReferenceDefine.Reference_Ignore) continue;

                    if (!this.instrument[i].isOpened())
                    {
                        connected = eReferenceConnect.Reference_Disconnect;
                    }
                    else if (!this.instrument[i].isModelMatched())
                    {
                        connected = eReferenceConnect.Reference_Mismatch;
                    }
                    else if (!this.instrument[i].isConnected(j))
                    {
                        connected = eReferenceConnect.Reference_Disconnect;
                    }
                    else if (!this.instrument[i].isSerialNumberMatched(j) && this.instrument[i].isDefined(j))
                    {
                        connected = eReferenceConnect.Reference_Mismatch;
                    }
                    else if (!this.instrument[i].isSerialNumberMatched(j) && this.instrument[i].getDefinedSerialNumber(j) != string.Empty && !this.instrument[i].isDefined(j))
                    {
                        connected = eReferenceConnect.Reference_Mismatch;
                    }
                    else
                    {
                        connected = eReferenceConnect.Reference_Match;
                    }

                    this.setReferenceConnected(n, GetReferenceConnectedString(connected));
                }
            }
        }

        private void setReferenceHeader(string model)
        {
            if (model == "LS3300")
            {
                this.ReferenceHeader = Properties.Resources.titleOfUnit;
            }
            else
            {
                this.ReferenceHeader = Properties.Resources.titleOfFunction;
            }
        }
        protected enum eReferenceFunc
		{
            Reference_Voltage,
            Reference_Current,
            Reference_VoltageOrCurrent,
        }
        /// <summary>
        /// Accepts unit indices 0 to 2 only; a larger index throws IndexOutOfRangeException.
        /// </summary>
        private string getUnitNumberString(int i)
        {
            return (new string[] { Properties.Resources.titleOfUnit1, Properties.Resources.titleOfUnit2, Properties.Resources.titleOfUnit3 })[i];            
        }
        /// <summary>
        /// Both functions give the voltage-or-current label, and current alone gives the current
        /// label. Anything else, including neither function, gives the voltage label.
        /// </summary>
        private string getFunctionString(cReferenceInstrument instrument)
        {
            Boolean volt = instrument.hasFunction(cReferenceInstrument.eFunction.VOLTAGE);
            Boolean current = instrument.hasFunction(cReferenceInstrument.eFunction.CURRENT);

            eReferenceFunc key;
            if (volt && current)
            {
                key = eReferenceFunc.Reference_VoltageOrCurrent;
            }
            else if (current)
            {
                key = eReferenceFunc.Reference_Current;
            }
            else
            {
                key = eReferenceFunc.Reference_Voltage;
            }
            return(ReferenceDefiendFuncitonTable[key]);
        }

        /// <summary>
        /// Returns an empty string for a state missing from InstructionStringList, which setState
        /// treats as no new instruction.
        /// </summary>
        protected override string getInstructionString(int state)
        {
            string value = "";
            if (this.InstructionStringList.TryGetValue((eViewModelState)state, out value))
            return value;
            else
                return "";
        }

        /// <summary>
        /// Rebuilds the USB serial lists each time a drop-down opens, so the choices come from a
        /// fresh USB search.
        /// </summary>
        public virtual void comboBoxOfSerialInterface_DropDownOpened(object sender, EventArgs e)
        {
            this.updateSerialNumberList();
            return;
        }
        #endregion
    }
}
