/*
 * Runs the calibration-execution page: it shows a table of calibration points read from the
 * calibration manager, runs them one after another, and tracks progress with a five-state machine
 * (Idle, Guide, RangeGuide, Pause, Excute). Button commands and the manager's observer callbacks
 * (notify) are all turned into eViewModelEvent values and passed to changeState while
 * threadSafeObject is held, so only one event is handled at a time. changeState works out the next
 * state and then calls setState, which updates the instruction text and every control's enabled
 * and visibility flags through updateControlAttribute. The rows in Point copy per-point values
 * from the manager and are refreshed after each point finishes or when the error threshold
 * changes. Active must run first, because initialize creates the lock object, gets the manager and
 * target, registers the observer and builds the table that later calls read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CalibrationClassLibrary;
using System.Collections.ObjectModel;
using System.Windows.Threading;


namespace LS3300CalSoft.ViewModel
{
    /// <summary>
    /// Page view model that also implements iLibraryObserver, so the calibration manager can call
    /// back into notify once initialize has registered it with setObserver.
    /// </summary>
    public class CalibrationExecuterViewModel : ViewModelBase, iLibraryObserver
    {
        #region ビューモデルフィールド
        /// <summary>
        /// Calibration manager fetched from App.manager in initialize; it stays null until then,
        /// and almost every method reads it, so nothing here may run before Active succeeds.
        /// </summary>
        private cCalibrationManager information;	// 校正情報へのアクセス権
        /// <summary>
        /// Target instrument fetched in initialize; used to check whether it is open, to read its
        /// model and serial number, and to decide whether the manual range guide is needed.
        /// </summary>
        private cTargetInstrument target;           // ターゲット計測器へのアクセス権

        /// <summary>
        /// Last non-negative CurrentRow seen by the grid selection handler; when the selection
        /// becomes negative, CurrentRow is put back to this value. initDataGrid resets it to 0
        /// together with CurrentRow.
        /// </summary>
        private int CurrentRowBackup;               // 最終実行行

        //---------------------------------------------
        // ビューモデルの状態管理
        private Object threadSafeObject;            // スレッドセーフ用オブジェクト
        /// <summary>
        /// Backing field for ViewModelState; until the first setState call it holds the enum
        /// default, which is Idle because Idle is declared as 0.
        /// </summary>
        private eViewModelState viewModelState;     // 機能状態
        
        // 校正実行部
        private int currentRow;                     // 校正表の現在行

        // 校正表部
        private ObservableCollection<cCalibrationPoint> point;    // 校正確認と再校正部の校正表データ

        // コントロールのEabledフラグ
        private Visibility visibilityCalibrateReportFlag;
        /// <summary>
        /// These starting values only apply until setState first runs updateControlAttribute, which
        /// overwrites them for the current state. The plain and "Prominent" execute and OK flags
        /// work in pairs: in Idle exactly one of each pair is shown.
        /// </summary>
        private Visibility visibilityCalibrateExecuteFlag = Visibility.Hidden;
        private Visibility visibilityCalibrateProminentExecuteFlag = Visibility.Hidden;
        private Visibility visibilityOKExecuteFlag = Visibility.Collapsed;
        private Visibility visibilityOKProminentExecuteFlag = Visibility.Collapsed;
        /// <summary>
        /// Enabled flags for the calibrate, abort, previous and OK buttons. Their CanExecute
        /// methods always return true, so availability per state is carried only by these values.
        /// </summary>
        private bool canCalibrateExecuteFlag = true;
        private Visibility visibilityAbortExecuteFlag = Visibility.Hidden;
        private bool canAbortExecuteFlag = true;
        private bool canPrevExecuteFlag;
        private bool canOkExecuteFlag = true;
        private Visibility visibilityResultExecuteFlag = Visibility.Collapsed;

        // フォーカスフラグ
        private bool isFocused;
        #endregion

        #region static member
        #region 校正状態変換リスト
                // リソースメッセージはCalibrationManagerの状態遷移リストを参考に作成
                private Dictionary<cCalibrationManager.eCalibrationState, string> calStatusString = new Dictionary<cCalibrationManager.eCalibrationState, string>() {
                    { cCalibrationManager.eCalibrationState.IDLE, LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFinished }
                ,   { cCalibrationManager.eCalibrationState.REFERENCE_UNSTABLED, LS3300CalSoft.Properties.Resources.ResultMessageOfReferenceStabilizing }
                ,   { cCalibrationManager.eCalibrationState.REFERENCE_STABLED, LS3300CalSoft.Properties.Resources.ResultMessageOfReferenceStabilized }
                ,   { cCalibrationManager.eCalibrationState.TARGET_READING, LS3300CalSoft.Properties.Resources.ResultMessageOfTargetMeasuring }
                ,   { cCalibrationManager.eCalibrationState.TARGET_UPDATED, LS3300CalSoft.Properties.Resources.ResultMessageOfTargetMeasured }
                ,   { cCalibrationManager.eCalibrationState.PAUSE, LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationPaused }
                };
                #endregion

        #region 操作指示リスト
        /// <summary>
        /// Instruction text for each state, read by getInstructionString. RangeGuide has no entry,
        /// so entering RangeGuide leaves the previous instruction on screen, because setState skips
        /// empty text.
        /// </summary>
        private Dictionary<eViewModelState, string> InstructionStringList = new Dictionary<eViewModelState, string>(){
                { eViewModelState.Idle, LS3300CalSoft.Properties.Resources.InfomationMessageOfExecuteOrNext },
                { eViewModelState.Guide, (LS3300CalSoft.Properties.Resources.InfomationMessageOfWiring + LS3300CalSoft.Properties.Resources.InfomationMessageOfNextBotton) },
                { eViewModelState.Pause, LS3300CalSoft.Properties.Resources.InfomationMessageOfEnterValues },
                { eViewModelState.Excute, LS3300CalSoft.Properties.Resources.InfomationMessageOfCalibrating },
            };
        #endregion

        //---------------------------------------------
        #region 校正結果変換テーブル

        private Dictionary<cCalibrationManager.eResult, string> RESULT_CONVERTER = new Dictionary<cCalibrationManager.eResult, string>() {
            { cCalibrationManager.eResult.NONE, "" },
            { cCalibrationManager.eResult.GOOD, "" },
            { cCalibrationManager.eResult.WARNING, "Warning" },
            { cCalibrationManager.eResult.FAIL, "Fail" },
        };
        #endregion
        #endregion

        //---------------------------------------------
        #region 依存フィールド（DelegateCommandは除く）
        // 校正実行部
        private Nullable<bool> allcheck = true;
        
        // 校正表部
        private string targetModel = "";            // ターゲット計測器型名
        /// <summary>
        /// Shown model and serial number of the target; initializeProperty blanks them and
        /// updateProperty fills them from the target instrument.
        /// </summary>
        private string targetSerialNumber = "";     // ターゲット計測器シリアル番号
        /// <summary>
        /// When true, a finished point moves straight on to the next runnable row; when false,
        /// execution stops after one point. It is also passed to the manager when it picks rows and
        /// checks for the final row.
        /// </summary>
        private bool autoCheck = true;
        /// <summary>
        /// Whether the auto-check box can be changed; updateControlAttribute makes it true only in
        /// Idle, so the mode cannot change during a run.
        /// </summary>
        private bool autoCheckEnabled = true;

        /// <summary>
        /// Tri-state header checkbox value: true or false when every row has that enabled value,
        /// null when the rows are mixed. setCalibrateAllCheck always writes it together with
        /// allcheck.
        /// </summary>
        private Nullable<bool> allCheckStatus = true;
        
        // 校正結果値部
        private string resultValue = "";
        /// <summary>
        /// Unit shown beside the manual result entry; filled from the manager when the state
        /// machine enters Pause.
        /// </summary>
        private string resultUnit = "";
        #endregion

        //---------------------------------------------
        #region Commandメソッド定義
        private DelegateCommand calibrateCommand;
        /// <summary>
        /// Command objects are created on first access by their properties and then reused.
        /// </summary>
        private DelegateCommand abortCommand;
        private DelegateCommand prevCommand;
        private DelegateCommand okCommand;
        private DelegateCommand resultCommand;
        #endregion

        //---------------------------------------------
        #region コンスタラクタ・デスタラクタ
        public CalibrationExecuterViewModel(MainWindowViewModel main) : base(main)
        {
        }
        #endregion
        
        //---------------------------------------------
        #region ページアクティブ時処理、終了処理

        // アクティブ時処理
        public override bool Active()
        {
            // When CanActive refuses, the page is not initialized and the caller receives false.
            if (!CanActive())
            {
                return false;
            }
            // Each activation runs the full initialize again, so the lock object, the table and
            // the observer registration are all rebuilt.
            this.initialize();
            return true;
        }

        // 終了処理
        public override void Continue()
        {
            // Column widths are restored before the event is handled, matching the widths stored
            // on the way out.
            mainViewModel.restoreRecalcuratedPointColumnWidth();
            // 非同期処理を止めてから行う処理をまとめる
            lock (this.threadSafeObject)
            {
                // Sends Complete to the state machine. In Guide and RangeGuide this is what moves
                // on to running the calibration; in Pause and Excute it takes the completion path;
                // Idle ignores it.
                changeState(eViewModelEvent.Complete);
            }
        }
        #endregion

        //---------------------------------------------
        #region ビューモデル初期化、終了処理

        protected override void initialize()
        {
            // The lock object has to exist before setObserver, because notify locks on it and may
            // be called as soon as the observer is registered.
            this.threadSafeObject = new Object();

            // Clears the report, the result entry and the target labels, and turns AutoCheck back
            // on, before any library object is read.
            this.initializeProperty();
        
            // 校正情報へのアクセス権取得
            this.information = App.manager.getCalibrationManager();
            
            // Registers this view model so that the manager's callbacks reach notify;
            // calibratefinalize removes the registration with clearObserver.
            this.information.setObserver(this, 0u);

            // ターゲット計測器アクセス権取得
            this.target = App.manager.getTargetManager().getTargetInstrument();

            // Passes the current threshold to the manager before the table is built from its
            // per-point values.
            this.setCalibrateThreshold(CalibrationErrorThreshold);

            // Both configuration steps act only on instruments that report themselves as open.
            this.targetInitilizeConfiguration();
            this.instrumentsInitilizeConfiguration();
            // Clears the result manager's timestamp; updateTimeStamp confirms a new one each time
            // a point completes without error.
            initilizeTimeStamp();
            
            // 校正表制御クラス初期化
            this.initDataGrid();
            // Must follow initDataGrid: it writes Point[0] through setCalibrateCheck and derives
            // the header checkbox state from all rows.
            this.updateProperty();
            // Puts back the stored column widths for the point table.
            mainViewModel.restoreRecalcuratedPointColumnWidth();
            // Enters Idle so the instruction text and all control flags match the starting state.
            this.setState(eViewModelState.Idle);
        }

        /// <summary>
        /// Used on the way to the next page: stores column widths, then clears the observer.
        /// calibratefinalize gets its default next=true here, so the backup commands are not sent
        /// again.
        /// </summary>
        protected override void finalize()
        {
            mainViewModel.recalcAndStorePointColumnWidth();
            this.calibratefinalize();
        }

        // 終了確認（終了時） 戻り値： false中断・継続中　true終了
        internal override bool EndExecute()
        {
            // チェック処理の変更結果をボックス表示
            MessageBoxResult result = MessageBox.Show(
                LS3300CalSoft.Properties.Resources.dialogMessageOfReleaseResult, LS3300CalSoft.Properties.Resources.ApplicationTitleString, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

            // Cancelling the dialog keeps the page open and returns false to the caller.
            if (result != MessageBoxResult.OK)
            {
                return false; // 処理中断
            }

            // True means the application may close now; false means closing is put off.
            bool complete = true;
            // While a point is waiting for input or running, the application cannot shut down at
            // once: the terminating flag is set and an abort is requested. The next Complete or
            // Pause event handled by changeState sees the flag and shuts down.
            if (ViewModelState == eViewModelState.Pause ||
                ViewModelState == eViewModelState.Excute )
            {
                mainViewModel.setTerminatingFlag();
                this.information.abort();
                complete = false;
            }
            else
            {
                // Not running, so widths are saved and the library manager shuts down before true
                // is returned.
                mainViewModel.recalcAndStorePointColumnWidth();
                App.manager.shutdown();
            }
            return complete;
        }
        #endregion

        #region 画面操作メソッド

        /// <summary>
        /// Widths are stored before execution starts; only Idle reacts to ExecuteButton, so in
        /// other states this only stores widths.
        /// </summary>
        private void CalibrateExecute()
        {
            mainViewModel.recalcAndStorePointColumnWidth();
            // 非同期処理を止めてから行う処理をまとめる
            lock (this.threadSafeObject)
            {
                changeState(eViewModelEvent.ExecuteButton);
            }
        }

        /// <summary>
        /// Only Pause and Excute act on AbortButton, by calling abort on the manager; Guide and
        /// RangeGuide ignore it, and the Abort button is disabled in those states as well.
        /// </summary>
        private void AbortExecute()
        {
            // 非同期処理を止めてから行う処理をまとめる
            lock (this.threadSafeObject)
            {
                changeState(eViewModelEvent.AbortButton);
            }
        }

        // 前ページへ遷移処理
        protected virtual void PrevExecute()
        {
            // チェック処理の変更結果をボックス表示
            MessageBoxResult result = MessageBox.Show(
                LS3300CalSoft.Properties.Resources.dialogMessageOfReleaseResult, LS3300CalSoft.Properties.Resources.ApplicationTitleString, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

            // Leaving for the previous page needs the same confirmation as closing; Cancel does
            // nothing.
            if (result != MessageBoxResult.OK)
            {
                return;
            }

            // next=false makes calibratefinalize read the backup file and send its command list
            // before the page changes.
            this.calibratefinalize(false);
            mainViewModel.recalcAndStorePointColumnWidth();
            mainViewModel.PreviewPage();
        }

        // 次ページへ遷移処理
        private void OkExecute()
        {
            // A point with an empty displayed measured value needs confirmation before moving on;
            // when every point has a value, no dialog appears.
            if (isCalibrateCheckEmpty())
            {
                // チェック処理の変更結果をボックス表示
                MessageBoxResult result = MessageBox.Show(
                    LS3300CalSoft.Properties.Resources.dialogMessageOfNotEnoughResult, LS3300CalSoft.Properties.Resources.ApplicationTitleString, MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);

                if (result != MessageBoxResult.OK)
                {
                    return;
                }
            }
            // Clears the observer without sending backup commands, then moves to the next page.
            finalize();
            mainViewModel.NextPage();
        }

        // 結果入力操作処理
        private void ResultExecute()
        {
            // 非同期処理を止めてから行う処理をまとめる
            lock (this.threadSafeObject)
            {
                // Only Pause handles ResultButton; in any other state the entered value is
                // ignored.
                changeState(eViewModelEvent.ResultButton);
            }
        }
        #endregion

        #region 画面更新メソッド
        /// <summary>
        /// Runs when CalibrationErrorThreshold is set. It recomputes results with the new threshold
        /// and refreshes every row. Because it locks threadSafeObject and reads information, it
        /// depends on initialize having run.
        /// </summary>
        private void UpdateCalculate()
        {
            // 非同期処理を止めてから行う処理をまとめる
            lock (this.threadSafeObject)
            {
                this.setCalibrateThreshold(CalibrationErrorThreshold);
                this.updateCalibrateCalculate();
                this.updateDataGridAll();
                
                // Report messages are rebuilt only in Idle; during a run, the running state's own
                // messages are left alone.
                if (ViewModelState == eViewModelState.Idle)
                {
                    // Clears the report first, then adds Warning and then Fail messages with the
                    // flag true, so when both results exist both messages are sent, Fail last.
                    this.setReportMessage("", false);
                    // No judgement message is added when the judgement column is not visible.
                    if (this.isCalibrateCheckJudgeView())
                    {
                        if (this.isCalibrateCheckResultWarning())
                        {
                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationWarning, true);
                        }
                        if (this.isCalibrateCheckResultFail())
                        {
                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFail, true);
                        }
                    }
                }
            }
        }
        #endregion

        //---------------------------------------------
        #region ライブラリからの通知処理
        public void notify(int factor, uint n)
        {
            // Maps each manager notice to an event and handles it under the same lock the buttons
            // use. Other factor values are ignored.
            switch (factor)
            {
                case (int)cCalibrationManager.eNoticeFactor.CHANGE_STATE:  // 状態変化要求
                    //  校正状態変更
                    lock (this.threadSafeObject)
                    {
                        changeState(eViewModelEvent.ChangeState);
                    }
                    break;
                case (int)cCalibrationManager.eNoticeFactor.PAUSE:  // 一時停止要求
                    //  校正一時停止
                    lock (this.threadSafeObject)
                    {
                        changeState(eViewModelEvent.Pause);
                    }
                    break;
                case (int)cCalibrationManager.eNoticeFactor.COMPLETE:// 終了要求
                    //  校正中止
                    lock (this.threadSafeObject)
                    {
                        changeState(eViewModelEvent.Complete);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region 状態遷移メソッド
        /// <summary>
        /// Computes the next state from the current state and the event, then applies it with
        /// setState at the end. A break inside an if within a case leaves the switch with state
        /// already assigned, so setState still runs; only the terminating-shutdown paths return
        /// early and skip it.
        /// </summary>
        private void changeState(eViewModelEvent ev)
        {
            // state starts as the current state, so any path that does not assign it keeps the
            // current state and just refreshes the controls.
            eViewModelState state = ViewModelState;
            switch(ViewModelState)
            {
                // 測定値待機中（校正開始待）
                case eViewModelState.Idle:
                    // 校正開始処理
                    if (ev == eViewModelEvent.ExecuteButton)
                    {
                        // 校正行の設定　設定できなければ
                        if (this.setCurrentExecuteRow(CurrentRow, AutoCheck) < 0)
                        {
                            // チェック終了報告
                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationCheck, false);
                        }
                        else
                        {
                            // setCurrentExecuteRow has already selected the row in the manager;
                            // reading it back keeps CurrentRow equal to the manager's selected
                            // index.
                            CurrentRow = this.getCurrentExecuteRow();
                            // Every run starts by showing the connection guide; its Complete event
                            // decides whether to run or to show the range guide.
                            state = eViewModelState.Guide;
                            this.setReportMessage("", false);
                            DisplayGuide();
                        }
                    }
                    // Idle reacts only to ExecuteButton. When no row can be set, the result is
                    // negative, the check-finished report is shown and the state stays Idle.
                    break;
                
                // 校正結線ガイド表示中（校正開始待）
                case eViewModelState.Guide:
                    // 校正結線ガイド完了処理
                    if (ev == eViewModelEvent.Complete)
                    {
                        // 中断要求を受けている
                        if (this.information.getAborted())
                        {
                            // チェック終了報告
                            state = eViewModelState.Idle;
                            // After an abort during the guide, the abort is cleared on the manager
                            // before going back to Idle, and the Warning and Fail summaries are
                            // shown again.
                            this.information.releaseAbort();
                            if (this.isCalibrateCheckJudgeView())
                            {
                                if (this.isCalibrateCheckResultWarning())
                                {
                                    this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationWarning, true);
                                }
                                if (this.isCalibrateCheckResultFail())
                                {
                                    this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFail, true);
                                }
                            }
                            // Leaves the switch with state already set to Idle, so setState still
                            // runs.
                            break;
                        }
                        else
                        {
                            // A target that is not supported, or has no remote interface, needs
                            // the manual range guide before the point can run.
                            if (this.isCalibrateCheckManual())
                            {
                                // 手動校正アダプタ接続値入力へ遷移
                                state = eViewModelState.RangeGuide;
                                // Shows the manual setting guide; its Complete event then starts
                                // the run from RangeGuide.
                                DisplayRangeGuide();
                            }
                            else
                            {
                                // 校正完了
                                this.information.runCalibration();
                                // Starts the point on the manager and enters Excute; the manager's
                                // later notices arrive as Pause, ChangeState or Complete.
                                state = eViewModelState.Excute;
                            }
                        }
                    }
                    // Guide reacts only to Complete; other events leave it unchanged.
                    break;

                // 校正レンジ生成結線ガイド表示中（校正開始待）
                case eViewModelState.RangeGuide:
                    // 校正レンジ生成結線ガイド完了処理
                    if (ev == eViewModelEvent.Complete)
                    {
                        // 中断要求を受けている
                        if (this.information.getAborted())
                        {
                            // チェック終了報告
                            state = eViewModelState.Idle;
                            // Same abort handling as in Guide: clear the abort, go back to Idle
                            // and show the judgement summaries.
                            this.information.releaseAbort();
                            if (this.isCalibrateCheckJudgeView())
                            {
                                if (this.isCalibrateCheckResultWarning())
                                {
                                    this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationWarning, true);
                                }
                                if (this.isCalibrateCheckResultFail())
                                {
                                    this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFail, true);
                                }
                            }
                            // Exits the switch; setState applies Idle.
                            break;
                        }
                        else
                        {
                            // 校正レンジ生成完了
                            this.information.runCalibration();
                            // Range guide finished without an abort, so the point runs and the
                            // state becomes Excute.
                            state = eViewModelState.Excute;
                        }
                    }
                    // RangeGuide reacts only to Complete.
                    break;

                // 校正値遅延入力中（校正スキップ）
                case eViewModelState.Pause:
                    // Pause means a point is waiting for a value typed by the user.
                    switch (ev)
                    {
                        
                        // 校正実行完了
                        case eViewModelEvent.Complete:                        
                            // Set by EndExecute when closing was requested during a run: the
                            // manager shuts down, then the application, and setState is skipped.
                            if (mainViewModel.getTerminatingFlag())
                            {
                                App.manager.shutdown();
                                mainViewModel.callApplicationShutdown();
                                return;
                            }

                            // エラーコード確認
                            int returncode = this.information.getCalibrationReturnValue();
                            // On NO_ERROR this case assigns nothing, so the state stays Pause.
                            if (returncode != cLibraryManager.NO_ERROR)
                            {
                                // 結果入力中の中断要求はエラー表示なし
                                if (returncode != cLibraryManager.ABORT_PROCESSING)
                                {
                                    // An abort return code shows no error text; any other error
                                    // shows a header line, then the text for that code.
                                    this.setReportMessage(LS3300CalSoft.Properties.Resources.ErrorMessageOfCalibrationFounded, false);
                                    this.setReportMessage(ErrorMessage.GetErrorString(returncode), true);
                                }
                                // 続けない指定で元画面アボート以外は処理を終了
                                if ((mainViewModel.CalibrationErrorStop == false)
                                    || (AutoCheck == false)
                                    || ((returncode != cLibraryManager.VOLTAGE_TRIPPED)
                                    && (returncode != cLibraryManager.CURRENT_TRIPPED)))
                                {
                                    state = eViewModelState.Idle;
                                    if (this.isCalibrateCheckJudgeView())
                                    {
                                        if (this.isCalibrateCheckResultWarning())
                                        {
                                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationWarning, true);
                                        }
                                        if (this.isCalibrateCheckResultFail())
                                        {
                                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFail, true);
                                        }
                                    }
                                }
                            }
                            // Pause never moves to the next row itself; that happens only in the
                            // Excute case.
                            break;
                        
                        // 中断要求送信
                        case eViewModelEvent.AbortButton:
                            // Asks the manager to abort; the state changes only when the resulting
                            // Complete notice arrives.
                            this.information.abort();
                            break;

                        // 校正値遅延入力完了、決定操作
                        case eViewModelEvent.ResultButton:
                            // Hands the typed value to the manager, clears the pause, empties the
                            // entry box and goes back to Excute to wait for the point's
                            // completion.
                            this.information.setDisplayedMeasuredValue(ResultValue); // 入力された測定値設定
                            this.information.releasePaused();   // pause中なら解除
                            this.setCalibrateResultValue("");   // 入力欄の解除
                            state = eViewModelState.Excute;
                            break;
                        
                        // 校正状態変更通知
                        case eViewModelEvent.ChangeState:
                            // 校正状態取得
                            String viewstate = getCalibrateStatusString(this.information.getCalibrationState());
                            // States that have no entry in the status table give an empty string,
                            // and the report is then left unchanged.
                            if(viewstate != null && viewstate != "")
                            {
                                this.setReportMessage(viewstate, false);
                            }
                            // A ChangeState notice in Pause only updates the report text; the
                            // state is not changed.
                            break;
                        default:
                            break;
                    }
                    // Events other than those four are ignored while paused.
                    break;
                    
                // 校正実行中（校正スキップ）
                case eViewModelState.Excute:
                    // Excute: a point is running on the manager.
                    switch (ev)
                    {
                        // 校正中断要求
                        case eViewModelEvent.AbortButton:
                            // Requests an abort; the manager's Complete notice then returns a code
                            // that this handler checks.
                            this.information.abort();
                            break;
                        
                        // 校正実行完了
                        case eViewModelEvent.Complete:
                            // Same terminating shutdown as in Pause: it runs before any result is
                            // read and skips setState.
                            if (mainViewModel.getTerminatingFlag())
                            {
                                App.manager.shutdown();
                                mainViewModel.callApplicationShutdown();
                                return;
                            }

                            // エラーコード確認
                            int returncode = this.information.getCalibrationReturnValue();
                            // An error code is checked before the row is refreshed; NO_ERROR
                            // instead confirms the timestamp and falls through to the next-row
                            // logic.
                            if (returncode != cLibraryManager.NO_ERROR)
                            {
                                // 結果入力中の中断要求はエラー表示なし
                                if (returncode != cLibraryManager.ABORT_PROCESSING)
                                {
                                    // Abort codes show no error text, matching the Pause case.
                                    this.setReportMessage(LS3300CalSoft.Properties.Resources.ErrorMessageOfCalibrationFounded, false);
                                    this.setReportMessage(ErrorMessage.GetErrorString(returncode), true);
                                }
                                // 続けない指定で元画面アボート以外は処理を終了
                                if ((mainViewModel.CalibrationErrorStop == false)
                                    || (AutoCheck == false)
                                    || ((returncode != cLibraryManager.VOLTAGE_TRIPPED)
                                    && (returncode != cLibraryManager.CURRENT_TRIPPED)))
                                {
                                    state = eViewModelState.Idle;
                                    if (this.isCalibrateCheckJudgeView())
                                    {
                                        if (this.isCalibrateCheckResultWarning())
                                        {
                                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationWarning, true);
                                        }
                                        if (this.isCalibrateCheckResultFail())
                                        {
                                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFail, true);
                                        }
                                    }
                                    // Leaves the switch with state Idle before the row refresh
                                    // below.
                                    break;
                                }
                            }
                            else
                            {
                                // 校正確認日付時刻取得
                                this.updateTimeStamp();
                            }

                            // 1校正完了で更新
                            this.updateDataGrid(this.getCurrentExecuteRow());
                            
                            // 次行校正設定
                            // 次行が無ければ完了へ
                            bool runAutoCal = false;
                            // Tries to select the row after the current one. A non-negative result
                            // means a row was found and selected in the manager; with AutoCheck
                            // false the selection still moves, but runAutoCal stays false and the
                            // run stops there.
                            if (this.setCurrentExecuteRow(this.getCurrentExecuteRow() + 1, AutoCheck) >= 0)
                            {
                                // 次行実施
                                if (AutoCheck == true)
                                {
                                    runAutoCal = true;
                                }
                            }
                            // Reads the selection back, so CurrentRow shows the next row when one
                            // was found and the finished row when none was.
                            CurrentRow = this.getCurrentExecuteRow();

                            // 自動校正しないか、校正行がなくなれば終了
                            if (!runAutoCal)
                            {
                                // 校正終了
                                this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFinished, false);
                                state = eViewModelState.Idle;
                                if (this.isCalibrateCheckJudgeView())
                                {
                                    if (this.isCalibrateCheckResultWarning())
                                    {
                                        this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationWarning, true);
                                    }
                                    if (this.isCalibrateCheckResultFail())
                                    {
                                        this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfCalibrationFail, true);
                                    }
                                }
                                // Exits the switch; setState applies Idle.
                                break;
                            }
                            // 画像ファイルが無ければ手動校正か校正開始
                            if (this.information.isDisplayedImageFile() == true)
                            {
                                // When the manager reports an image file for this point, the
                                // connection guide is shown again and its Complete event starts
                                // the point.
                                state = eViewModelState.Guide;
                                this.DisplayGuide();
                            }
                            else
                            {
                                // With no guide image, a manual target still needs the range
                                // guide; otherwise the next point starts at once and the state
                                // stays Excute.
                                if (this.isCalibrateCheckManual())
                                {
                                    state = eViewModelState.RangeGuide;
                                    this.DisplayRangeGuide();
                                }
                                else
                                {
                                    this.information.runCalibration();
                                }
                            }
                            // All continuing paths leave the switch here, with state Guide,
                            // RangeGuide or unchanged Excute.
                            break;

                        // 校正状態変更通知
                        case eViewModelEvent.ChangeState:
                            // 校正状態取得
                            String viewstate = getCalibrateStatusString(this.information.getCalibrationState());
                            // Only states with an entry in the status table update the report.
                            if(viewstate != null && viewstate != "")
                            {
                                this.setReportMessage(viewstate, false);
                            }
                            break;
                       
                        // 校正一時停止通知
                        case eViewModelEvent.Pause:
                            // A Pause notice that arrives after EndExecute set the terminating
                            // flag shuts the application down instead of asking for input.
                            if (mainViewModel.getTerminatingFlag())
                            {
                                App.manager.shutdown();
                                mainViewModel.callApplicationShutdown();
                                return;
                            }
                            // 参照値が収束しました
                            this.setReportMessage(LS3300CalSoft.Properties.Resources.ResultMessageOfReferenceStabilized, false);
                            
                            // 単位取得
                            this.updateCalibrateUnit();
                            // Fetches the unit for the entry box and enters Pause;
                            // updateControlAttribute then shows the entry controls and sets focus.
                            state = eViewModelState.Pause;
                            break;
                        default:
                            break;
                    }
                    // ExecuteButton and ResultButton are ignored while a point is running.
                    break;
                default:
                    // No other state values exist; this branch does nothing.
                    break;
            }
            // 状態設定
            setState(state);
        }

        /// <summary>
        /// Called once at the end of changeState and at the end of initialize; the control flags
        /// are refreshed even when the state did not change.
        /// </summary>
        private void setState(eViewModelState st)
        {
            // The property is written only on a real change, which avoids a ViewModelState change
            // notification when the state stays the same.
            if (ViewModelState != st)
            {
                ViewModelState = st;
            }
            // The state is passed as an int and cast back in getInstructionString; an empty result
            // keeps the previous instruction.
            string write = getInstructionString((int)st);
            if (write != null && write != "")
            {
                setInstructionMessage(write);
            }

            // 状態ごとのコントロールEnabled動作
            updateControlAttribute();
        }

        /// <summary>
        /// Sets every control flag from ViewModelState alone. The Visibility values follow WPF:
        /// Hidden keeps the control's layout space and Collapsed removes it. The plain execute
        /// button is Hidden in non-Idle states while its prominent twin is Collapsed.
        /// </summary>
        protected void updateControlAttribute()
        {
            switch (ViewModelState)
            {
                // 測定値待機中（校正開始待）
                case eViewModelState.Idle:
                    // In Idle, calibrate, previous and OK are enabled, abort is hidden and
                    // disabled, and the auto-check box can be changed again.
                    CanCalibrateExecuteFlag = true;  // 校正実行有効
                    VisibilityAbortExecuteFlag = Visibility.Hidden;
                    CanAbortExecuteFlag = false;     // 校正中断無効
                    CanPrevExecuteFlag = true;     // 前への遷移ボタン有効
                    CanOkExecuteFlag = true;        // 次への遷移ボタン有効
                    AutoCheckEnabled = true;
                    VisibilityResultExecuteFlag = Visibility.Collapsed;
                    VisibilityCalibrateReportFlag = Visibility.Visible;
                    // When any point still lacks a measured value, the prominent calibrate button
                    // and the plain OK button are shown; when all have values, the plain calibrate
                    // button and the prominent OK button are shown.
                    if (this.isCalibrateCheckEmpty())
                    {
                        // チェックマーク未入力がある場合
                        VisibilityCalibrateProminentExecuteFlag = Visibility.Visible;
                        VisibilityCalibrateExecuteFlag = Visibility.Hidden;
                        VisibilityOKProminentExecuteFlag = Visibility.Collapsed;
                        VisibilityOKExecuteFlag = Visibility.Visible;
                    }
                    else
                    {
                        VisibilityCalibrateExecuteFlag = Visibility.Visible;
                        VisibilityCalibrateProminentExecuteFlag = Visibility.Hidden;
                        VisibilityOKProminentExecuteFlag = Visibility.Visible;
                        VisibilityOKExecuteFlag = Visibility.Hidden;
                    }
                    // Focus is requested only in Pause, where a value must be typed.
                    IsFocused = false;

                    break;

                // 校正準備中（校正開始待）
                case eViewModelState.Guide:
                // Both guide states share one layout: Abort is visible but disabled, and all other
                // buttons are disabled. VisibilityOKExecuteFlag is not touched, so it keeps its
                // Idle value.
                case eViewModelState.RangeGuide:
                    VisibilityCalibrateExecuteFlag = Visibility.Hidden;
                    CanCalibrateExecuteFlag = false;  // 校正実行無効
                    VisibilityAbortExecuteFlag = Visibility.Visible;
                    CanAbortExecuteFlag = false;      // 校正中断無効
                    CanPrevExecuteFlag = false;     // 前の画面への遷移無効
                    CanOkExecuteFlag = false;        // 次の画面への遷移無効
                    AutoCheckEnabled = false;
                    VisibilityResultExecuteFlag = Visibility.Collapsed;

                    VisibilityCalibrateReportFlag = Visibility.Visible;
                    VisibilityCalibrateProminentExecuteFlag = Visibility.Collapsed;
                    VisibilityOKProminentExecuteFlag = Visibility.Collapsed;
                    IsFocused = false;
                    break;

                // 校正遅延値入力中（校正スキップ）
                case eViewModelState.Pause:
                    VisibilityCalibrateExecuteFlag = Visibility.Hidden;
                    CanCalibrateExecuteFlag = false;  // 校正実行無効
                    VisibilityAbortExecuteFlag = Visibility.Visible;
                    // In Pause, abort is enabled, the result entry is shown and the report area is
                    // collapsed to make room for it.
                    CanAbortExecuteFlag = true;     // 校正中断有効
                    CanPrevExecuteFlag = false;     // 前の画面への遷移無効
                    CanOkExecuteFlag = false;        // 次の画面への遷移無効
                    AutoCheckEnabled = false;
                    VisibilityResultExecuteFlag = Visibility.Visible;

                    // The report is collapsed only in Pause; it is visible in every other state.
                    VisibilityCalibrateReportFlag = Visibility.Collapsed;
                    VisibilityCalibrateProminentExecuteFlag = Visibility.Collapsed;
                    VisibilityOKProminentExecuteFlag = Visibility.Collapsed;
                    IsFocused = true;
                    break;

                // 校正実行中（校正スキップ）
                case eViewModelState.Excute:
                    VisibilityCalibrateExecuteFlag = Visibility.Hidden;
                    CanCalibrateExecuteFlag = false;  // 校正実行無効
                    VisibilityAbortExecuteFlag = Visibility.Visible;
                    // Excute matches Pause except that the result entry stays collapsed, the
                    // report is visible and focus is not requested.
                    CanAbortExecuteFlag = true;     // 校正中断有効
                    CanPrevExecuteFlag = false;     // 前の画面への遷移無効
                    CanOkExecuteFlag = false;        // 次の画面への遷移無効
                    AutoCheckEnabled = false;
                    VisibilityResultExecuteFlag = Visibility.Collapsed;

                    VisibilityCalibrateReportFlag = Visibility.Visible;
                    VisibilityCalibrateProminentExecuteFlag = Visibility.Collapsed;
                    VisibilityOKProminentExecuteFlag = Visibility.Collapsed;
                    IsFocused = false;
                    break;
                default:
                    break;
            }            
        }
        #endregion

        #region その他内部処理メソッド

        // 校正終了処理
        private void calibratefinalize(bool next = true)
        {
            // 自動校正用Observer　を無効にする
            this.information.clearObserver();

                // 装置復帰
            if (next == false)
            {


                    // Run only when leaving for the previous page (next=false): the backup file is
                    // read and its command list sent. The observer is cleared in both cases,
                    // before this step.
                    cBackupManager backup = App.manager.getBackupManager();
                    backup.readBackupFile();
                    backup.sendCommandList(false);
            }
            
        }

        // 初期設定
        private void initializeProperty()
        {
            // Only blanks the displayed values and resets AutoCheck; the library objects are not
            // touched, because initialize fetches them afterwards.
            this.setReportMessage("", false);
            this.setCalibrateResultValue("");
            this.setTargetModel("");
            this.setTargetSerialNumber("");
            AutoCheck = true;
        }

        // プロパティ更新
        private void updateProperty()
        {
            // Fills the labels from the target.
            this.setTargetModel(this.target.getDefinedModel());
            this.setTargetSerialNumber(this.target.getConnectedSerialNumber());
            // Writes row 0's enabled value back unchanged, so that setCalibrateCheck recomputes
            // the header checkbox state from all rows.
            this.setCalibrateCheck(0, this.information.getEnabled(0));
        }

        //　ターゲット計測器の初期化
        private void targetInitilizeConfiguration()
        {
            // Only an open target is given its configuration initialization.
            if (target.isOpened())
            {
                target.initializeConfiguration();
            }
        }

        //　インストゥルメントの初期化
        private void instrumentsInitilizeConfiguration()
        {

            cReferenceManager refManager = App.manager.getReferenceManager();

            // Goes through each reference instrument by index and initializes only those that are
            // open.
            for (int index = 0; index < refManager.getReferenceInstrumentCount(); index++)
            {
                var instrument = refManager.getReferenceInstrument(index);
                if (instrument.isOpened())
                {
                    instrument.initializeConfiguration();
                }
            }
        }

        // 校正確認日付時刻取得の準備
        private void initilizeTimeStamp()
        {
            App.manager.getResultManager().clearTimeStamp();
        }

        // 校正確認日時の作成と保存
        private void updateTimeStamp()
        {
            App.manager.getResultManager().confirmTimeStamp();
        }

        /// <summary>
        /// Manual mode is chosen when the target is not supported or has no remote interface; both
        /// conditions lead to the RangeGuide state.
        /// </summary>
        private bool isCalibrateCheckManual()
        {
            // 校正アダプタ使用の場合
            if ((target.isSupported() == false) ||
                (target.getRemoteInterface() == cInstrument.eRemoteInterface.NONE))
            {
                return true;
            }
            return false;
        }
        
        // 校正結果未入力確認
        private bool isCalibrateCheckEmpty()
        {
            // True at the first point whose displayed measured value equals String.Empty. A null
            // value does not equal String.Empty, so it does not count as empty; with zero points
            // the result is false.
            bool result = false;
            for (int index = 0, count = this.information.getCalibrationPointCount(); index < count; ++index)
            {
                if (this.information.getDisplayedMeasuredValue(index) == String.Empty)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        // 校正結果判定有無確認
        private bool isCalibrateCheckJudgeView()
        {
            // Judgement messages depend on the base class's CalibrationVisibilityJudge; any value
            // other than Visible, Hidden included, suppresses them.
            if (CalibrationVisibilityJudge != Visibility.Visible)
            {
                return false;
            }
            return true;
        }

        // 校正結果FAIL確認
        private bool isCalibrateCheckResultFail()
        {
            // Both checks scan every point through isCalibrateCheckResult, using the eResult value
            // cast to int.
            return this.isCalibrateCheckResult((int)cCalibrationManager.eResult.FAIL);
        }

        // 校正結果WARNING確認
        private bool isCalibrateCheckResultWarning()
        {
            return this.isCalibrateCheckResult((int)cCalibrationManager.eResult.WARNING);
        }

        // 校正結果指定の確認
        private bool isCalibrateCheckResult(int val)
        {
            // Returns true at the first point whose result, cast to int, equals val; with zero
            // points, or with no match, it returns false.
            bool result = false;
            for (int index = 0, count = this.information.getCalibrationPointCount(); index < count; ++index)
            {
                if (val == (int)this.information.getResult(index))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        // ターゲット計測器型名
        private void setTargetModel(String model)
        {
            // Each setter goes through the bound property, so the view is notified.
            TargetModel = model;
        }

        // ターゲット計測器シリアル番号
        private void setTargetSerialNumber(String serial)
        {
            TargetSerialNumber = serial;
        }

        // 校正ツール機能の復帰
        private void targetRestore()
        {
            // Same restore as calibratefinalize(false), but only when the target is open.
            if (target.isOpened())
            {
                cBackupManager backup = App.manager.getBackupManager();
                backup.readBackupFile();
                backup.sendCommandList(false);
            }
        }

        // ガイド画像番号表示制御
        private void DisplayGuide()
        {
            // Asks the main view model to show the sub-page for connecting both instruments.
            mainViewModel.GoToSubPage((int)MainWindowViewModel.eSubPageNumber.SubPage_BothInstrumentConnectionGuide);
        }

        // 手動校正レンジガイド番号表示制御
        private void DisplayRangeGuide()
        {
            // Asks the main view model to show the sub-page for manually setting up the target.
            mainViewModel.GoToSubPage((int)MainWindowViewModel.eSubPageNumber.SubPage_TargetManualSettingGuide);
        }

        // 校正表の初期化
        private void initDataGrid()
        {
            // Builds one row per calibration point from the manager's values. number is 1-based
            // (index 0 shows 1), while every other call here uses 0-based indexes. result goes
            // through RESULT_CONVERTER, where NONE and GOOD both show blank; a value missing from
            // that table would throw KeyNotFoundException.
            ObservableCollection<cCalibrationPoint> points = new ObservableCollection<cCalibrationPoint>(
                Enumerable.Select(
                    Enumerable.Range(0, this.information.getCalibrationPointCount()),
                    i => new cCalibrationPoint
                    {
                        number = i + 1
                      ,
                        enabled = this.information.getEnabled(i)
                      ,
                        element = this.information.getElement(i)
                      ,
                        parameter = this.information.getContent(i)
                      ,
                        generatedValue = this.information.getDisplayedGeneratedValue(i)
                      ,
                        measuredValue = this.information.getDisplayedMeasuredValue(i)
                      ,
                        tolerance = this.information.getTolerance(i)
                      ,
                        percentOfSpec = this.information.getPercentOfSpec(i)
                      ,
                        errorRate = this.information.getErrorRate(i)
                      ,
                        result = RESULT_CONVERTER[this.information.getResult(i)]
                    }
                ).ToList()
            );
            // Replaces the whole collection through the property, so the view gets one Point
            // change notification instead of one per row.
            this.Point = points;
            // A new table always starts with the selection and the backup on row 0.
            CurrentRow = CurrentRowBackup = 0;
        }

        private void updateDataGridAll()
        {
            // Refreshes every row by index, so Point must have at least as many rows as the
            // manager reports points.
            for (int i = 0; i < this.information.getCalibrationPointCount(); ++i)
            {
                this.updateDataGrid(i);
            }
        }

        private void updateDataGrid(int row)
        {
            // Only the values a run can change are refreshed; element, parameter, generated value
            // and tolerance keep the values set when the table was built.
            this.Point[row].measuredValue = this.information.getDisplayedMeasuredValue(row);
            this.Point[row].percentOfSpec = this.information.getPercentOfSpec(row);
            this.Point[row].errorRate = this.information.getErrorRate(row);
            this.Point[row].result = RESULT_CONVERTER[this.information.getResult(row)];
        }
        /// <summary>
        /// Returns the row that will run next, or -1. If the manager reports val as the final point
        /// under the given mode, -1 is used; otherwise the manager picks the next point starting
        /// from val. Only a non-negative result is written as the selected index, so a failed
        /// lookup leaves the previous selection in place.
        /// </summary>
        private int setCurrentExecuteRow(int val, bool autoCheck)
        {
            // 指定した行が自動校正有効かつ最終行であるか確認、最終行ならば無効値を設定
            if(this.information.isFinalCalibrationPoint(val, autoCheck))
            {
                val = -1;
            }
            else
            {
                // 指定した行から自動校正有効の行を再設定
                val = this.information.getNextCalibrationPoint(val, autoCheck);
            }
            // 各行は無効値に更新されていない場合に更新
            if (val >= 0)
            {
                this.information.setSelectedCalibrationPointIndex(val);
            }
            return val;
        }

        private int getCurrentExecuteRow()
        {
            // The manager's selected index is the only source of the current row; CurrentRow is a
            // copy for the view.
            return this.information.getSelectedCalibrationPointIndex();
        }

        // 校正結果確認表「検証結果」判定を再計算
        private void updateCalibrateCalculate()
        {
            // Asks the manager to recompute every point's judgement; updateDataGridAll has to run
            // afterwards for the table to show it.
            this.information.recalcurateResult();
        }

        // 校正しきい値を指定
        private void setCalibrateThreshold(int val)
        {
            // The threshold comes from CalibrationErrorThreshold and is passed on again before
            // each recalculation.
            this.information.setPercentOfSpecThreshold(val);
        }

        // 校正確認メッセージを指定
        private void setCalibrateResultValue(String result)
        {
            // Writing an empty string here is how the entry box is cleared after a value is
            // submitted.
            this.ResultValue = result;
        }

        private void updateCalibrateUnit()
        {
            // 単位取得
            ResultUnit = information.getUnit();
        }

        // 校正確認メッセージを指定
        private String getCalibrateStatusString(cCalibrationManager.eCalibrationState code)
        {
            // Looks up the text for a calibration state in calStatusString; a state with no entry
            // gives an empty string, which callers treat as "no update".
            string result = "";
            if (calStatusString.TryGetValue(code, out result))
                return result;
            return "";
        }

        /// <summary>
        /// Casts the int back to eViewModelState for the lookup; RangeGuide has no entry and gives
        /// an empty string.
        /// </summary>
        protected override String getInstructionString(int state)
        {
            string result = "";
            if (InstructionStringList.TryGetValue((eViewModelState)state, out result))
                return result;
            return "";
        }
        #endregion

        //---------------------------------------------
        #region 　チェックに関する処理
        // 全選択状態を反転させる
        private void clickCalibrateAllCheck()
        {
            // Turns the header checkbox into a new value for all rows: true becomes false, false
            // becomes true, and null (mixed rows) becomes true.
            this.setCalibrateCheck((null != this.allcheck) ? (false == (bool)this.allcheck) : true);
        }

        // 1行校正チェック状態を設定
        private void setCalibrateCheck(int index, bool val)
        {
            // Updates one row in the manager and the table, then recomputes the header state; for
            // example, enabling row 2 while rows 0 and 1 are disabled gives null.
            this.setCalibrateOneCheck(index, val);
            this.setCalibrateAllCheck(this.getCalibrateAllCheck(val));
        }

        private void setCalibrateCheck(bool val)
        {
            // Sets every row to the same value, so the header is set straight to val without a
            // rescan.
            this.setAllCalibrateOneCheck(val);
            this.setCalibrateAllCheck(val);
        }

        // 全行校正チェック状態を設定
        private void setCalibrateAllCheck(Nullable<bool> val)
        {
            // Keeps the private allcheck used by clickCalibrateAllCheck equal to the bound
            // AllCheckStatus.
            this.AllCheckStatus = this.allcheck = val;
        }
      
        // 校正チェック状態を設定
        private void setCalibrateOneCheck(int index, bool val)
        {
            // The manager and the table row are written together so that they stay the same.
            this.information.setEnabled(index, val);
            this.Point[index].enabled = val;
        }

        // 全行校正チェック状態を設定
        private void setAllCalibrateOneCheck(bool val)
        {
            for (int i = 0; i < this.information.getCalibrationPointCount(); ++i)
            {
                this.setCalibrateOneCheck(i, val);
            }
        }

        // 全行校正チェック総合状態を取得
        private Nullable<bool> getCalibrateAllCheck(bool val)
        {
            // Scans the rows until one differs from val. Example: rows enabled true, false, true
            // with val true stop at index 1, so the result is null; if every row matches, or there
            // are no rows, the result is val.
            int i = 0;
            int max = this.information.getCalibrationPointCount();
            for (; i < max; ++i)
            {
                if (val != this.information.getEnabled(i))
                {
                    break;
                }
            }
            if (i >= max)
            {
                return val;
            }
            return null;
        }
        #endregion

        #region ビューモデル制御プロパティ
        //---------------------------------------------
        // CalibrationExecuterViewModelの状態
        public eViewModelState ViewModelState
        {
            // The setter always raises the change; setState is the one that avoids redundant
            // writes.
            get { return this.viewModelState; }
            set
            {
                this.viewModelState = value;
                RaisePropertyChanged("ViewModelState");
            }
        }
        #endregion

        //---------------------------------------------
        #region 校正判定表示用プロパティ
        // ターゲット計測器の型名
        public String TargetModel
        {
            get { return this.targetModel; }
            set
            {
                this.targetModel = value;
                RaisePropertyChanged("TargetModel");
            }
        }

        // ターゲット計測器の製造番号
        public String TargetSerialNumber
        {
            get { return this.targetSerialNumber; }
            set
            {
                this.targetSerialNumber = value;
                RaisePropertyChanged("TargetSerialNumber");
            }
        }

        //---------------------------------------------
        // 現在校正実行中行インデクス
        public int CurrentRow
        {
            // The selection handler treats a negative value as a lost selection and puts
            // CurrentRowBackup back.
            get { return this.currentRow; }
            set
            {
                this.currentRow = value;
                RaisePropertyChanged("CurrentRow");
            }
        }

        // 自動校正有効プロパティ
        public Boolean AutoCheck
        {
            get { return this.autoCheck; }
            set
            {
                this.autoCheck = value;
                RaisePropertyChanged("AutoCheck");
            }
        }
        // 自動校正有効プロパティのenableチェック制御
        public Boolean AutoCheckEnabled
        {
            get { return this.autoCheckEnabled; }
            set
            {
                this.autoCheckEnabled = value;
                RaisePropertyChanged("AutoCheckEnabled");
            }
        }

        // 全行チェック判定ボックスのEnable状態
        public Nullable<bool> AllCheckStatus
        {
            get { return this.allCheckStatus; }
            set
            {
                this.allCheckStatus = value;
                RaisePropertyChanged("AllCheckStatus");
             }
        }

        // 入力された校正測定値
        public String ResultValue
        {
            get { return this.resultValue; }
            set
            {
                this.resultValue = value;
                RaisePropertyChanged("ResultValue");
            }
        }

        // 校正測定値の単位
        public String ResultUnit
        {
            get { return this.resultUnit; }
            set
            {
                this.resultUnit = value;
                RaisePropertyChanged("ResultUnit");
            }
        }
        #endregion
        //---------------------------------------------
        #region 校正判定表示用プロパティ
        public ObservableCollection<cCalibrationPoint> Point
        {
            get { return this.point; }
            set
            {
                this.point = value;
                RaisePropertyChanged("Point");
            }
        }

        //---------------------------------------------
        public override int CalibrationErrorThreshold
        {
            // Setting the threshold stores it in the base class and then triggers a full
            // recalculation through UpdateCalculate.
            get { return base.CalibrationErrorThreshold; }
            set
            {
                base.CalibrationErrorThreshold = value;
                this.UpdateCalculate();
            }
        }
        #endregion
        //---------------------------------------------
        #region コントロールのEnabledプロパティ
        public Visibility VisibilityCalibrateReportFlag
        {
            get { return this.visibilityCalibrateReportFlag; }
            set
            {
                this.visibilityCalibrateReportFlag = value;
                this.RaisePropertyChanged("VisibilityCalibrateReportFlag");
            }
        }

        public Visibility VisibilityCalibrateExecuteFlag
        {
            get { return this.visibilityCalibrateExecuteFlag; }
            set
            {
                this.visibilityCalibrateExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityCalibrateExecuteFlag");
            }
        }
        public Visibility VisibilityCalibrateProminentExecuteFlag
        {
            get { return this.visibilityCalibrateProminentExecuteFlag; }
            set
            {
                this.visibilityCalibrateProminentExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityCalibrateProminentExecuteFlag");
            }
        }


        public Visibility VisibilityOKExecuteFlag
        {
            get { return this.visibilityOKExecuteFlag; }
            set
            {
                this.visibilityOKExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityOKExecuteFlag");
            }
        }
        public Visibility VisibilityOKProminentExecuteFlag
        {
            get { return this.visibilityOKProminentExecuteFlag; }
            set
            {
                this.visibilityOKProminentExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityOKProminentExecuteFlag");
            }
        }


        public bool CanCalibrateExecuteFlag
        {
            get { return this.canCalibrateExecuteFlag; }
            set
            {
                this.canCalibrateExecuteFlag = value;
                this.RaisePropertyChanged("CanCalibrateExecuteFlag");
            }
        }
        public Visibility VisibilityAbortExecuteFlag
        {
            get { return this.visibilityAbortExecuteFlag; }
            set
            {
                this.visibilityAbortExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityAbortExecuteFlag");
            }
        }
        public bool CanAbortExecuteFlag
        {
            get { return this.canAbortExecuteFlag; }
            set
            {
                this.canAbortExecuteFlag = value;
                this.RaisePropertyChanged("CanAbortExecuteFlag");
            }
        }

        public bool CanPrevExecuteFlag
        {
            get { return this.canPrevExecuteFlag; }
            set
            {
                this.canPrevExecuteFlag = value;
                this.RaisePropertyChanged("CanPrevExecuteFlag");
            }
        }

        public bool CanOkExecuteFlag
        {
            get { return this.canOkExecuteFlag; }
            set
            {
                this.canOkExecuteFlag = value;
                this.RaisePropertyChanged("CanOkExecuteFlag");
            }
        }

        public Visibility VisibilityResultExecuteFlag
        {
            get { return this.visibilityResultExecuteFlag; }
            set
            {
                this.visibilityResultExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityResultExecuteFlag");
            }
        }

        public bool IsFocused
        {
            get { return isFocused; }
            set
            {
                isFocused = value;
                this.RaisePropertyChanged("IsFocused");
            }
        }
        #endregion

        //---------------------------------------------
        #region Commandメソッド
        /// <see cref="ICommand"/>を実装したCalibateCommandプロパティ
        public DelegateCommand CalibrateCommand
        {
            // Created on first access and wired to CalibrateExecute; the same instance is returned
            // afterwards.
            get
            {
                if (calibrateCommand == null)
                {
                    calibrateCommand = new DelegateCommand(this.CalibrateExecute, this.CanCalibrateExecute);
                }
                return calibrateCommand;
            }
        }

        private bool CanCalibrateExecute()
        {
            // Always true; the state machine ignores events that do not apply to the current
            // state, and the enabled state is carried by the Can...Flag properties.
            return true;
        }

        /// <see cref="ICommand"/>を実装したAbortCommandプロパティ
        public DelegateCommand AbortCommand
        {
            get
            {
                if (abortCommand == null)
                {
                    // AbortExecute only has an effect in Pause and Excute.
                    abortCommand = new DelegateCommand(this.AbortExecute, this.CanAbortExecute);
                }
                return abortCommand;
            }
        }

        private bool CanAbortExecute()
        {
            return true;
        }

        /// <see cref="ICommand"/>を実装したPrevCommandプロパティ
        public DelegateCommand PrevCommand
        {
            get
            {
                if (prevCommand == null)
                {
                    // PrevExecute asks for confirmation before restoring instruments and leaving
                    // the page.
                    prevCommand = new DelegateCommand(this.PrevExecute, this.CanPrevExecute);
                }
                return prevCommand;
            }
        }

        private bool CanPrevExecute()
        {
            return true;
        }

        /// <see cref="ICommand"/>を実装したOKCommandプロパティ
        public DelegateCommand OKCommand
        {
            get
            {
                if (okCommand == null)
                {
                    // OkExecute asks for confirmation only when some point has no measured value.
                    okCommand = new DelegateCommand(this.OkExecute, this.CanOkExecute);
                }
                return okCommand;
            }
        }

        private bool CanOkExecute()
        {
            return true;
        }
        /// <see cref="ICommand"/>を実装したResultCommandプロパティ
        public DelegateCommand ResultCommand
        {
            get
            {
                if (resultCommand == null)
                {
                    // ResultExecute only has an effect in Pause.
                    resultCommand = new DelegateCommand(this.ResultExecute, this.CanResultExecute);
                }
                return resultCommand;
            }
        }

        private bool CanResultExecute()
        {
            return true;
        }
        #endregion

        //---------------------------------------------
        #region 校正表・ガイド画像のイベントハンドラ
        // 校正表の選択行イベントハンドラ
        public void dataGridOfPattern_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // sender is cast to DataGrid; the selected row is scrolled into view whenever there is
            // one.
            DataGrid dg = sender as DataGrid;
            
            // 選択行へスクロール
            if (dg.SelectedItem != null)
            {
                dg.ScrollIntoView(dg.SelectedItem);
            }

            // 未選択になってしまった場合は以前の選択行を維持
            if (CurrentRow<0)
            {
                // A negative CurrentRow, meaning nothing is selected, is put back to the last
                // valid row; otherwise the current value becomes the new backup.
                CurrentRow = CurrentRowBackup;
            }
            else
            {
                CurrentRowBackup = CurrentRow;
            }
        }

        // 校正表データセットイベントハンドラ
        public void dataGridOfPatternLoaded(object sender, RoutedEventArgs e)
        {
            // DataGridの選択位置へスクロールを試みる
            DataGrid dg = sender as DataGrid;
            // When the grid loads, the row already selected, if any, is scrolled into view.
            if (dg.SelectedItem != null)
            {
                dg.ScrollIntoView(dg.SelectedItem);
            }
        }

        //全選択チェックのクリックイベント
        public void AllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The header checkbox click flips all rows by the allcheck rule, without reading the
            // checkbox's own value.
            this.clickCalibrateAllCheck();
        }

        // 1行チェックのクリックイベント
        public void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The new value is taken from the clicked checkbox's IsChecked, but is applied to the
            // row at CurrentRow.
            CheckBox cb = sender as CheckBox;
            this.setCalibrateCheck(this.CurrentRow, (bool)cb.IsChecked);
        }
        #endregion

        //---------------------------------------------
        #region 校正表行
        public class cCalibrationPoint : BindableBase
        {
            /// <summary>
            /// Bindable row of the point table; every property setter raises its own change
            /// notification, so updateDataGrid only needs to assign values.
            /// </summary>
            int _number;
            bool _enabled;
            String _element;
            String _parameter;
            String _generatedValue;
            String _measuredValue;
            String _tolerance;
            String _percentOfSpec;
            String _errorRate;
            String _result;


            /// <summary>
            /// number is the 1-based display number assigned in initDataGrid.
            /// </summary>
            public int number { get { return this._number; } set { this._number = value; RaisePropertyChanged("number"); } }
            public bool enabled { get { return this._enabled; } set { this._enabled = value; RaisePropertyChanged("enabled"); } }
            public String element { get { return this._element; } set { this._element = value; RaisePropertyChanged("element"); } }
            public String parameter { get { return this._parameter; } set { this._parameter = value; RaisePropertyChanged("parameter"); } }
            public String generatedValue { get { return this._generatedValue; } set { this._generatedValue = value; RaisePropertyChanged("generatedValue"); } }
            public String measuredValue { get { return this._measuredValue; } set { this._measuredValue = value; RaisePropertyChanged("measuredValue"); } }
            public String tolerance { get { return this._tolerance; } set { this._tolerance = value; RaisePropertyChanged("tolerance"); } }
            public String percentOfSpec { get { return this._percentOfSpec; } set { this._percentOfSpec = value; RaisePropertyChanged("percentOfSpec"); } }
            public String errorRate { get { return this._errorRate; } set { this._errorRate = value; RaisePropertyChanged("errorRate"); } }
            public String result { get { return this._result; } set { this._result = value; RaisePropertyChanged("result"); } }
        }
        #endregion
        //---------------------------------------------
        #region 列挙型
        // ビューモデルの状態
        public enum eViewModelState
        {
            /// <summary>
            /// Idle is 0, so a new viewModelState field starts as Idle; getInstructionString relies
            /// on the int values matching these members.
            /// </summary>
            Idle = 0,           // 測定値待機中（校正開始待）
            Guide,              // 校正結線ガイド表示中
            RangeGuide,         // 校正レンジ生成結線ガイド表示中
            Pause,              // 校正実行中（校正値入力中）
            Excute,             // 校正実行中（校正実行中）            
        }

        /// <summary>
        /// Inputs to changeState: ExecuteButton, AbortButton and ResultButton come from the
        /// commands, while Complete, ChangeState and Pause come from notify (and Complete also from
        /// Continue).
        /// </summary>
        private enum eViewModelEvent
        {
            ExecuteButton = 0,   // 校正実行ボタン
            AbortButton,         // 中断ボタン
            Complete,            // 校正完了通知
            ChangeState,         // 校正状態変更通知
            Pause,               // 入力通知
            ResultButton,        // 入力値設定通知
        }
        #endregion
    }   
}
