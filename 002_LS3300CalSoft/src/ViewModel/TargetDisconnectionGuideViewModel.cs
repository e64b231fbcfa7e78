/*
 * Drives the last page of a target calibration run, where the result can be saved to a CSV file
 * and the target is restored from its backup before disconnection. The page keeps an Idle/Restore
 * state. Finish starts a restore through the backup manager, which later calls notify on this
 * object as its registered observer. On that completion the page reports an error and returns to
 * Idle, or moves on to the next-target question, or, if ending was requested meanwhile, closes the
 * instruments and shuts the application down. calibrationResultSaved says whether the current
 * result still needs saving; it sets which save and finish buttons show and whether discarding
 * asks for confirmation. Button commands and the observer callback take the same lock object
 * before changing state.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using CalibrationClassLibrary;
using LS3300CalSoft.Properties;

namespace LS3300CalSoft.ViewModel {
    public class TargetDisconnectionGuideViewModel : ViewModelBase, CalibrationClassLibrary.iLibraryObserver
    {

        #region <!-- Global definition (coding rule) -->
        /// <summary>
        /// Idle lets the user save, go back or finish; Restore disables all three until the backup
        /// manager reports completion.
        /// </summary>
        public enum eViewModelState
        {
            Idle,       //Default state
            Restore,    //Restore state in progress
        }

        private enum eViewModelEvent
        {
            FinishButton,   //Press the finish button
            Complete,       // Process the command complete
        }

        private enum eRenameConfirmationTrigger
        {
            RenamedName,
            DefaultName,
            Cancel
        }
        #endregion

        #region <!-- Global variable definition (coding rule) -->

        /// <summary>
        /// One instruction per state. getInstructionString replaces the Idle entry when the file
        /// path is empty.
        /// </summary>
        private Dictionary<eViewModelState, string> InstructionStringList = new Dictionary<eViewModelState, string>()
        {
            {eViewModelState.Idle, Resources.InfomationMessageOfTargetDisconnection},
            {eViewModelState.Restore, Resources.InfomationMessageOfRestore + Resources.InfomationMessageOfPleaseWait}
        };
        
        private CalibrationClassLibrary.cTargetInstrument instrument;
        private CalibrationClassLibrary.cBackupManager backup;
        private CalibrationClassLibrary.cResultManager result;

        private object threadSafeObject;

        /// <summary>
        /// True after a successful save, or when the default result file name is empty. While it is
        /// false, Prev, Finish and ending the application each ask before discarding the result.
        /// </summary>
        private bool calibrationResultSaved;

        private eViewModelState viewModelState;

        private string targetFilePath = "";
        private string targetModel = "";
        private string targetSerialNumber = "";
        private string comment = "";
        private bool canLoopExecuteFlag;

        private bool canPrevExecuteFlag;
        private bool canOkExecuteFlag;
        private Visibility visibilityFinshExecuteFlag;
        /// <summary>
        /// Visibility.Visible is the enum's zero value, so the two fields without an initializer
        /// start visible. Before the first update, the plain finish button and the prominent save
        /// button show, which is the unsaved layout.
        /// </summary>
        private Visibility visibilityFinshProminentExecuteFlag = Visibility.Collapsed;
        private Visibility visibilitySaveExecuteFlag = Visibility.Collapsed;
        private Visibility visibilitySaveProminentExecuteFlag;
        private bool isFocused;
        
        #endregion

        #region <!-- Local variable definition (coding rule) -->

        private DelegateCommand loopCommand;
        private DelegateCommand prevCommand;
        private DelegateCommand okCommand;
        #endregion

        #region constructor/destructor

        //<!-- constructor -->
        public TargetDisconnectionGuideViewModel(MainWindowViewModel main) : base(main)
        {
        }

        #endregion

        #region <!-- Method (implemention order is "declaration order") -->

        public override bool Active()
        {
            if(CanActive() == false )
            {
                return false;
            }
            initialize();
            return true;
        }

        #region <!-- public method -->

        /// <summary>
        /// Observer callback from the backup manager. factor and n are ignored, and every call is
        /// treated as the Complete event.
        /// </summary>
        public void notify(int factor, uint n)
        {
            lock (threadSafeObject)
            {
                changeState(eViewModelEvent.Complete);
            }
        }

        #endregion

        //<!-- initialize -->
        protected override void initialize()
        {
            // Created before targetInitialize registers this object as observer, since notify
            // locks on it.
            threadSafeObject = new object();
            
            targetInitialize();
            targetInitializeProperty();
            targetUpdateProperty();
            
            // An empty default file name starts the page in the saved state, so no discard
            // confirmation is asked.
            calibrationResultSaved = (getTargetFilePath() == string.Empty);
            setState(eViewModelState.Idle);
        }

        //<!-- finalize -->
        protected override void finalize()
        {
            targetFinalize();
            pageSelect();
        }

        internal override bool EndExecute()
        {
            // With an unsaved result the user must confirm discarding it; answering Cancel returns
            // false and the application keeps running.
            if (calibrationResultSaved == false)
            {
                if (MessageBox.Show(Resources.dialogMessageOfReleaseResult, Resources.ApplicationTitleString, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
                {
                    return false;
                }
            }

            bool ret = true;

            switch (viewModelState)
            {
                // In Idle the restore is started with sync false, and the target and reference
                // instruments are closed straight away.
                case eViewModelState.Idle:
                    targetRestore(false);
                    targetClose();
                    instrumentClose();
                    break;
                // A running restore isn't interrupted. The terminating flag is set and false is
                // returned; the Restore branch of changeState closes the instruments and shuts
                // down once completion arrives.
                case eViewModelState.Restore:
                    mainViewModel.setTerminatingFlag();
                    ret = false;
                    break;
            }

            return ret;
        }

        //<!-- command -->
        private void LoopExecute()
        {
            // Starts from the displayed name, which after a save holds only the file name without
            // its folder.
            string filePath = getTargetFilePath();

            //If duplicate file names, user configuration is used
            if (calibrationResultSaved == false && result.isUnavailableFileNameInConnectedSerialNumber())
            {
                // The check runs only while the result is unsaved. RenamedName keeps the current
                // name, DefaultName swaps in the result manager's default name with unavailable
                // characters removed, and Cancel stops before any save dialog appears.
                switch (onUnavailableFileName())
                {
                    case eRenameConfirmationTrigger.Cancel:
                        return;
                    case eRenameConfirmationTrigger.RenamedName:
                        break;
                    case eRenameConfirmationTrigger.DefaultName:
                        filePath = result.getDefaultRemovedUnavailableCharactorResultFileName();
                        break;
                }
            }
            targetMakeResult(filePath);
        }

        private void PrevExecute()
        {
            // Going back discards the result, so an unsaved one needs confirmation first.
            if (calibrationResultSaved == false)
            {
                if (MessageBox.Show(Resources.dialogMessageOfReleaseResult, Resources.ApplicationTitleString, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) != MessageBoxResult.OK)
                {
                    return;
                }
            }
            // Clears the calibration result, restores the target with sync false, closes the
            // target, drops the observer and jumps to the standby guide page.
            targetCancel();
        }

        private void OkExecute()
        {
            lock (threadSafeObject)
            {
                changeState(eViewModelEvent.FinishButton);
            }
        }

        private void UpdateCalculate()
        {
            lock (threadSafeObject)
            {
                // Pushes the new threshold and recalculates. A non-empty file path then marks the
                // result unsaved again, even if it had been saved, so the prominent save button
                // comes back.
                setCalibrateThreshold(CalibrationErrorThreshold);
                updateCalibrateCalculate();

                calibrationResultSaved = (getTargetFilePath() == string.Empty);
                updateControlSaveResult();
            }
        }

        #region <!-- Method (related to state transition) -->

        private void changeState(eViewModelEvent ev)
        {
            // st starts as the current state. An event that doesn't apply, such as FinishButton
            // during Restore or Complete during Idle, only re-applies the current state through
            // setState.
            eViewModelState st = viewModelState;
            switch (viewModelState)
            {
                case eViewModelState.Idle:
                    switch (ev)
                    {
                        case eViewModelEvent.FinishButton:
                            // Declining the discard returns before setState, leaving the state and
                            // controls unchanged.
                            if (calibrationResultSaved == false)
                            {
                                if (MessageBox.Show(Resources.dialogMessageOfReleaseResult, Resources.ApplicationTitleString, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation) != MessageBoxResult.OK)
                                {
                                    return;
                                }
                            }
                            // The restore is started with sync true before the state moves to
                            // Restore, and the report line is cleared.
                            targetRestore(true);
                            st = eViewModelState.Restore;
                            setReportMessage("");
                            break;
                    }
                    break;
                case eViewModelState.Restore:
                    if (ev == eViewModelEvent.Complete)
                    {
                        // EndExecute sets this flag when ending was requested during the restore.
                        // The return skips setState because the application is shutting down.
                        if (mainViewModel.getTerminatingFlag() == true)
                        {
                            targetClose();
                            instrumentClose();
                            mainViewModel.callApplicationShutdown();
                            return;
                        }
                        else
                        {
                            // Any backup result other than NO_ERROR returns to Idle with both
                            // error lines shown, so Finish can be tried again.
                            if (backup.getReturnValue() != cLibraryManager.NO_ERROR)
                            {
                                st = eViewModelState.Idle;
                                setReportMessage(Resources.ErrorMessageOfRestoreFounded);
                                setReportMessage(ErrorMessage.GetErrorString(backup.getReturnValue()), true);
                            }
                            else
                            {
                                // On success the calibration result is cleared, the observer
                                // dropped and the target closed, then pageSelect decides where to
                                // go next. st stays Restore.
                                targetFinalize();
                                pageSelect();
                            }
                        }
                    }
                    break;
            }
            setState(st);
        }

        protected void setState(eViewModelState st)
        {
            // Notification fires only on a real change, but the controls and the instruction are
            // refreshed on every call.
            if (ViewModelState != st) ViewModelState = st;
            updateControlAttribute();

            string resultstr = getInstructionString((int)st);
            // An empty string leaves the previous instruction in place rather than clearing it.
            if (resultstr != null && resultstr != "") {
                setInstructionMessage(resultstr);
            }
        }

        protected void updateControlAttribute()
        {
            switch (ViewModelState)
            {
                case eViewModelState.Idle:
                    // With an empty file path the save command is disabled.
                    CanLoopExecuteFlag = (getTargetFilePath() != string.Empty);
                    CanPrevExecuteFlag = true;
                    CanOkExecuteFlag = true;
                    IsFocused = true;
                    break;
                case eViewModelState.Restore:
                    CanLoopExecuteFlag = false;
                    CanPrevExecuteFlag = false;
                    CanOkExecuteFlag = false;
                    //You cannot set focus in CanLoopExecute(), so it is set here
                    IsFocused = false;
                    break;
            }
            updateControlSaveResult();
        }

        /// <summary>
        /// Each pair shows exactly one variant. Unsaved shows the prominent save and the plain
        /// finish button; saved shows the plain save and the prominent finish button.
        /// </summary>
        protected void updateControlSaveResult()
        {
            if (calibrationResultSaved == true)
            {
                VisibilitySaveExecuteFlag = Visibility.Visible;
                VisibilitySaveProminentExecuteFlag = Visibility.Collapsed;

                VisibilityFinshExecuteFlag = Visibility.Collapsed;
                VisibilityFinshProminentExecuteFlag = Visibility.Visible;
            }
            else
            {
                VisibilitySaveExecuteFlag = Visibility.Collapsed;
                VisibilitySaveProminentExecuteFlag = Visibility.Visible;

                VisibilityFinshExecuteFlag = Visibility.Visible;
                VisibilityFinshProminentExecuteFlag = Visibility.Collapsed;
            }
        }
        #endregion

        #region <!-- Processing related to instrument control -->

        private void targetInitialize()
        {
            instrument = App.manager.getTargetManager().getTargetInstrument();
            backup = App.manager.getBackupManager();
            result = App.manager.getResultManager();
            // Registers this object so notify receives the restore completion.
            backup.setObserver(this, 0);
        }

        /// <summary>
        /// Starts no restore itself; changeState calls it only after a restore reported no error.
        /// </summary>
        private void targetFinalize()
        {
            calibrateClearResult();
            backup.clearObserver();
            targetClose();
        }

        private void targetCancel()
        {
            calibrateClearResult();
            targetRestore(false);
            targetClose();
            backup.clearObserver();

            mainViewModel.JumpPage((int)MainWindowViewModel.ePageNumber.Page_StandbyGuide);
        }

        private void calibrateClearResult()
        {
            App.manager.getCalibrationManager().clearResult();
        }

        private void setCalibrateThreshold(int val)
        {
            App.manager.getCalibrationManager().setPercentOfSpecThreshold(val);
        }

        private void updateCalibrateCalculate()
        {
            App.manager.getCalibrationManager().recalcurateResult();
        }

        private void pageSelect()
        {
            // Yes keeps the reference instruments open and returns to the standby guide page. No
            // closes them and jumps to the pattern selector page. The box is shown on the default
            // desktop.
            if (MessageBox.Show(Resources.dialogMessageOfAnotherTarget, Resources.ApplicationTitleString, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.None, MessageBoxOptions.DefaultDesktopOnly) == MessageBoxResult.Yes)
            {
                mainViewModel.JumpPage(
                    (int)MainWindowViewModel.ePageNumber.Page_StandbyGuide );
            }
            else
            {
                instrumentClose();
                mainViewModel.JumpPage(
                    (int)MainWindowViewModel.ePageNumber.Page_PatternSelector );
            }
        }

        private void instrumentClose()
        {
            cReferenceManager reference = App.manager.getReferenceManager();

            // Null entries are skipped, and only instruments reporting themselves open are closed.
            for (int i = 0; i < reference.getReferenceInstrumentCount(); ++i)
            {
                cReferenceInstrument ref_instrument = reference.getReferenceInstrument(i);
                if (ref_instrument != null)
                {
                    if (ref_instrument.isOpened()) ref_instrument.close();
                }
            }
        }

        private void targetClose()
        {
            instrument.close();
        }

        /// <summary>
        /// Reads the backup file, then sends its command list with sync passed through unchanged.
        /// The Finish path passes true; ending from Idle and going back pass false.
        /// </summary>
        private void targetRestore(bool sync)
        {
            backup.readBackupFile();
            backup.sendCommandListAwait(sync);
        }

        private void targetMakeResult(String filePath)
        {
            // The comment is handed to the result manager before the save dialog, so it is set
            // even when the dialog is cancelled.
            result.setComment(Comment);
            setReportMessage("");
            // Cancelling the dialog leaves the result unsaved and the displayed name unchanged.
            if (!targetSavePathSelect(ref filePath))
            {
                return;
            }

            result.saveResultFile(System.IO.Path.GetDirectoryName(filePath), System.IO.Path.GetFileName(filePath));
            // Only the file name is kept for display; the folder chosen in the dialog is not
            // stored here.
            setTargetFilePath(System.IO.Path.GetFileName(filePath));
            setReportMessage(Resources.ResultMessageOfSaved);
            calibrationResultSaved = true;
            updateControlSaveResult();
        }

        private eRenameConfirmationTrigger onUnavailableFileName()
        {
            // UnshownAndAlwaysYes and UnshownAndAlwaysNo answer without a dialog. ShownEveryTime,
            // and any other value, falls through to the dialog.
            switch (FileNameConfirmationDialogShowMode)
            {
                case eFileNameConfirmationDialogShowMode.ShownEveryTime:
                    break;
                case eFileNameConfirmationDialogShowMode.UnshownAndAlwaysYes:
                    return eRenameConfirmationTrigger.RenamedName;
                case eFileNameConfirmationDialogShowMode.UnshownAndAlwaysNo:
                    return eRenameConfirmationTrigger.DefaultName;
            }

            View.FileNameConfirmationDialog window = new View.FileNameConfirmationDialog();
            ViewModel.FileNameConfirmationDialogViewModel vm_filenameconfirm = (ViewModel.FileNameConfirmationDialogViewModel)mainViewModel.getSubViewModelBase((int)MainWindowViewModel.eSubPageNumber.SubPage_FileNameConfirmationDialog);
            vm_filenameconfirm.Active();
            vm_filenameconfirm.IsChecked = (FileNameConfirmationDialogShowMode != eFileNameConfirmationDialogShowMode.ShownEveryTime);
            window.DataContext = vm_filenameconfirm;
            window.ShowDialog();
            // Cancel is checked first. Otherwise a YesOrNo of false picks the default name and
            // true keeps the current one.
            if (vm_filenameconfirm.IsCanceled)
            {
                return eRenameConfirmationTrigger.Cancel;
            }
            if (vm_filenameconfirm.YesOrNo == false)
            {
                return eRenameConfirmationTrigger.DefaultName;
            }
            return eRenameConfirmationTrigger.RenamedName;
        }

        private bool targetSavePathSelect(ref string filePath)
        {
            bool isPath = false;
            // A Windows Forms save dialog prefilled with the current name and the result manager's
            // default folder, limited to CSV files.
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog.FileName = filePath;
            saveFileDialog.InitialDirectory = result.getDefaultResultFilePath();
            saveFileDialog.DefaultExt = "CSV";
            saveFileDialog.DereferenceLinks = false;
            saveFileDialog.Filter = "CSV Files(*.CSV)|*.CSV";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;       // Restore Current Directory

            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                isPath = true;
                // The caller's string is replaced by the full chosen path only on OK.
                filePath = saveFileDialog.FileName;
            }
            return isPath;
        }

        private void targetInitializeProperty()
        {
            Comment = "";
            setReportMessage("");
            IsFocused = false;
        }

        private void targetUpdateProperty()
        {
            TargetModel = instrument.getDefinedModel();
            TargetSerialNumber = instrument.getConnectedSerialNumber();
            // The default result file name may be empty; initialize and updateControlAttribute
            // both key off that.
            setTargetFilePath(result.getDefaultResultFileName());
        }

        private void setTargetFilePath(string path)
        {
            TargetFilePath = path;
        }

        private string getTargetFilePath()
        {
            return TargetFilePath;
        }
        
        #endregion
        #endregion


        #region <!-- Method (override) -->
        protected override string getInstructionString(Int32 state)
        {
            string resultstr = "";

            // With no file name, Idle shows the disconnection message instead of the table entry.
            if (state == (int)eViewModelState.Idle && getTargetFilePath() == string.Empty)
            {
                return Resources.InfomationMessageOfDisconnection;
            }

            if (InstructionStringList.TryGetValue((eViewModelState)state, out resultstr))
            {
                return resultstr;
            }
            //Control to remove message, so return the empty character
            return "";
        }
        #endregion

        #region <!-- Property -->

        public eViewModelState ViewModelState
        {
            get { return viewModelState; }
            set
            {
                viewModelState = value;
                RaisePropertyChanged("ViewModelState");
            }
        }

        public string TargetFilePath
        {
            get { return targetFilePath; }
            set
            {
                targetFilePath = value;
                RaisePropertyChanged("TargetFilePath");
            }
        }

        public string TargetModel
        {
            get { return targetModel; }
            set
            {
                targetModel = value;
                RaisePropertyChanged("TargetModel");
            }
        }

        public string TargetSerialNumber
        {
            get { return targetSerialNumber; }
            set
            {
                targetSerialNumber = value;
                RaisePropertyChanged("TargetSerialNumber");
            }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
                RaisePropertyChanged("Comment");
            }
        }

        /// <summary>
        /// The base stores the value first, then UpdateCalculate recalculates the result at once.
        /// </summary>
        public override int CalibrationErrorThreshold
        {
            get
            {
                return base.CalibrationErrorThreshold;
            }
            set
            {
                base.CalibrationErrorThreshold = value;
                UpdateCalculate();
            }
        }

        public bool CanLoopExecuteFlag
        {
            get { return canLoopExecuteFlag; }
            set
            {
                canLoopExecuteFlag = value;
                RaisePropertyChanged("CanLoopExecuteFlag");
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

        public Visibility VisibilityFinshExecuteFlag
        {
            get { return visibilityFinshExecuteFlag; }
            set
            {
                visibilityFinshExecuteFlag = value;
                RaisePropertyChanged("VisibilityFinshExecuteFlag");
            }
        }

        public Visibility VisibilityFinshProminentExecuteFlag
        {
            get { return visibilityFinshProminentExecuteFlag; }
            set
            {
                visibilityFinshProminentExecuteFlag = value;
                RaisePropertyChanged("VisibilityFinshProminentExecuteFlag");
            }
        }

        public Visibility VisibilitySaveExecuteFlag
        {
            get { return visibilitySaveExecuteFlag; }
            set
            {
                visibilitySaveExecuteFlag = value;
                RaisePropertyChanged("VisibilitySaveExecuteFlag");
            }
        }

        public Visibility VisibilitySaveProminentExecuteFlag
        {
            get { return visibilitySaveProminentExecuteFlag; }
            set
            {
                visibilitySaveProminentExecuteFlag = value;
                RaisePropertyChanged("VisibilitySaveProminentExecuteFlag");
            }
        }

        public bool IsFocused
        {
            get { return isFocused; }
            set
            {
                isFocused = value;
                RaisePropertyChanged("IsFocused");
            }
        }

        #endregion

        #region <!-- ICommand -->
        public DelegateCommand LoopCommand
        {
            get
            {
                if (loopCommand == null)
                {
                    loopCommand = new DelegateCommand(LoopExecute, CanLoopExecute);
                }
                return loopCommand;
            }
        }
        /// <summary>
        /// Always true. Whether the buttons are usable is exposed through the Can…ExecuteFlag
        /// properties that updateControlAttribute sets.
        /// </summary>
        private bool CanLoopExecute()
        {
            return true;
        }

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
