/*
 * View model for a page that lists calibration pattern files and lets the user pick one.
 * Activating or updating the page rebuilds the list from the pattern manager, restores the saved
 * column widths and enters Idle. A grid selection event stores the chosen file name and moves the
 * state from Idle to Selected, which turns CanOkExecuteFlag on. OK analyzes the chosen file. On
 * success it clears earlier calibration results, moves to the next page and saves the column
 * widths; otherwise it shows the error text. The state also selects the instruction message, which
 * comes from resource strings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

using CalibrationClassLibrary;

namespace LS3300CalSoft.ViewModel
{
    public class PatternSelectorViewModel : ViewModelBase
    {

        /// <summary>
        /// Undefine is the starting value. It has no instruction text and leaves CanOkExecuteFlag
        /// untouched.
        /// </summary>
        public enum eViewModelState : int
        {
            Idle,
            Selected,
            Undefine,
        }

        private enum eViewModelEvent : int
        {
            Select,
        }

        /// <summary>
        /// Fetched again from App.manager on every list rebuild; finalize uses the instance that
        /// initialize last set.
        /// </summary>
        private cPatternManager listMaker;

        /// <summary>
        /// Backing field of Pattern; assigning this field directly raises no change notification.
        /// </summary>
        public cCalibrationPattern[] pattern;

        private eViewModelState viewModelState = eViewModelState.Undefine;

        private String selectedFileName = "";

        /// <summary>
        /// Only Idle and Selected have text. Any other state gets an empty string, which setState
        /// then skips.
        /// </summary>
        private Dictionary<eViewModelState, string> InstructionStringList = new Dictionary<eViewModelState, string>()
        {
            // ※ここに記載する画面文言は、リソースファイルから参照します
            { eViewModelState.Idle,     Properties.Resources.InfomationMessageOfSelectPattern },
            { eViewModelState.Selected, Properties.Resources.InfomationMessageOfNextBotton    },
        };

        public PatternSelectorViewModel(MainWindowViewModel main) : base(main)
        {
        }

        // ==============================================================
        // メソッド.
        // ==============================================================
        public override Boolean Active()
        {
            // Activeにできるかを確認する
            if (CanActive() == false)
            { return false; }

            initialize();

            return true;
        }

        protected override void initialize()
        {
            initializeProperty();
            initDataGrid();
            // Widths saved by an earlier successful OK or by EndExecute are restored once the grid
            // data has been replaced.
            mainViewModel.restoreRecalcuratedPatternColumnWidth();
            setState(eViewModelState.Idle);
        }

        protected override void finalize()
        {
            // 選択されたパターンファイルを解析し、結果を保持する
            Int32 result = listMaker.analyzePatternFile(SelectedFileName);

            // On an error the page stays where it is, the state remains Selected, and only the
            // report message changes.
            if (result == cLibraryManager.NO_ERROR)
            {
                calibrateClearResult();
                // clearResult runs before NextPage, so whatever the next page reads from the
                // calibration manager has already been cleared.
                mainViewModel.NextPage();
                mainViewModel.recalcAndStorePatternColumnWidth();
                TargetInterfaceParameter = "";
            }
            else
            {
                setReportMessage(ErrorMessage.GetErrorString(result));
            }
        }

        internal override bool EndExecute()
        {
            // Leaving the page saves the column widths the same way a successful OK does.
            mainViewModel.recalcAndStorePatternColumnWidth();
            return true;
        }

        public override void Update()
        {
            // Update repeats the full activation: the list is rebuilt, the chosen file name is
            // emptied, and the state is forced back to Idle.
            initialize();
        }

        #region コマンド.

        /// <summary>
        ///  OKボタン.
        /// </summary>
        private void OkExecute()
        {
            finalize();
        }

        #endregion コマンド.

        // ==============================================================
        // ViewModelの状態に関する処理を集約.
        // ==============================================================
        private void changeState(eViewModelEvent ev)
        {
            // Only Select while Idle changes the state. A further selection while Selected keeps
            // the state and posts no new report, though setState still refreshes the control flags
            // and the instruction text.
            eViewModelState state = ViewModelState;

            switch (ViewModelState)
            {
                case eViewModelState.Idle:
                    if (ev == eViewModelEvent.Select)
                    {
                        state = eViewModelState.Selected;
                        setReportMessage(Properties.Resources.ResultMessageOfPatternSelected);
                    }
                    break;

                case eViewModelState.Selected:
                    break;

                default:
                    break;
            }

            setState(state);
        }

        private void setState(eViewModelState st)
        {
            // The assignment is skipped when the state is unchanged, but updateControlAttribute
            // and the instruction text run on every call.
            if (ViewModelState != st)
            {
                ViewModelState = st;
            }

            updateControlAttribute();

            // The state is passed as an int and cast back to the enum inside getInstructionString.
            String instructionMessage = getInstructionString((Int32)st);
            if ((instructionMessage != null) && (0 < instructionMessage.Length))
            {
                setInstructionMessage(instructionMessage);
            }
        }

        private void initializeProperty()
        {
            SelectedFileName   = "";

            // The report is emptied so that an earlier analysis error or selection notice does not
            // carry over.
            setReportMessage(""); // 初期化
        }

        protected void updateControlAttribute()
        {
            // The flag follows the state: false in Idle and true in Selected. Undefine leaves it
            // as it is.
            switch (ViewModelState)
            {
                case eViewModelState.Idle:
                    CanOkExecuteFlag = false;
                    break;

                case eViewModelState.Selected:
                    CanOkExecuteFlag = true;
                    break;

                default:
                    break;
            }
        }

        private void calibrateClearResult()
        {
            App.manager.getCalibrationManager().clearResult();
        }

        protected override String getInstructionString(Int32 state)
        {
            String retStr = "";

            // On a miss, TryGetValue sets retStr to null, so the explicit empty return keeps
            // callers from getting null.
            if (InstructionStringList.TryGetValue((eViewModelState)state, out retStr))
            {
                return retStr;
            }

            // 未定義の状態:空白
            return "";
        }

        private void initDataGrid()
        {
            updateDataGrid();
        }

        private void updateDataGrid(Int32 row = -1)
        {
            // The manager's file list is rebuilt first and then copied into a new array, so the
            // grid gets a fresh Pattern array and a single notification.
            listMaker = App.manager.getPatternManager();

            // パターンファイルリストを作り直す
            listMaker.makePatternFileList();

            // dataGridにコピー
            Pattern = new cCalibrationPattern[listMaker.getPatternFileCount()];

            for (Int32 i = 0; i < listMaker.getPatternFileCount(); i++)
            {
                cPatternFile src = listMaker.getPatternFile(i);
                // Each row copies the model, comment and file name, so the grid binds to these
                // copies and not to the manager's cPatternFile objects.
                Pattern[i] = new cCalibrationPattern
                {
                    model    = src.getModel(),
                    comment  = src.getComment(),
                    fileName = src.getFileName(),
                };
            }
        }

        // ==============================================================
        // Model用のクラス定義【校正パターン】.
        // ==============================================================
        public class cCalibrationPattern
        {
            /// <summary>
            /// These auto-properties are what the grid rows show; fileName is the value a selection
            /// stores in SelectedFileName.
            /// </summary>
            public String model { get; set; }
            public String comment { get; set; }

            // Windows上のファイル名称.
            public String fileName { get; set; }
        }

        // ==============================================================
        // プロパティ.
        // ==============================================================

        public eViewModelState ViewModelState
        {
            get { return viewModelState; }
            set
            {
                viewModelState = value;
                RaisePropertyChanged("ViewModelState");
            }
        }

        // ファイル名
        public String SelectedFileName
        {
            get { return selectedFileName; }
            set
            {
                selectedFileName = value;
                RaisePropertyChanged("SelectedFileName");
            }
        }

        // パターンリスト
        public cCalibrationPattern[] Pattern
        {
            get { return pattern; }
            set
            {
                pattern = value;
                RaisePropertyChanged("Pattern");
            }
        }

        // ----------------------------------------------------------
        // コントロールの活性制御用.
        // ----------------------------------------------------------

        // OKボタン
        private bool canOkExecuteFlag = true;
        /// <summary>
        /// The flag starts true, so it reads enabled until the first setState.
        /// </summary>
        public bool CanOkExecuteFlag
        {
            get { return canOkExecuteFlag; }
            set
            {
                canOkExecuteFlag = value;
                RaisePropertyChanged("CanOkExecuteFlag");
            }
        }

        // ==============================================================
        //
        // コマンド.
        //
        // ==============================================================

        /// <summary>
        ///  OKボタン.
        /// </summary>
        private DelegateCommand oKCommand;
        public DelegateCommand OKCommand
        {
            get
            {
                // The command is created on first access and reused afterwards; its guard
                // CanOkExecute always returns true.
                if (oKCommand == null)
                {
                    oKCommand = new DelegateCommand(OkExecute, CanOkExecute);
                }
                return oKCommand;
            }
        }
        private bool CanOkExecute()
        {
            return true;
        }

        public void CalibrationPatternSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            DataGrid sdr = sender as DataGrid;
            // A cleared selection leaves SelectedFileName unchanged, yet changeState still runs,
            // so Idle becomes Selected even when nothing is picked.
            if (sdr.SelectedItem != null)
            {
                cCalibrationPattern pattern = sdr.SelectedItem as cCalibrationPattern;
                SelectedFileName = pattern.fileName;
            }

            changeState(eViewModelEvent.Select);
        }
    }
}
