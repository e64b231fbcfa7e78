/*
 * The main window's view model. It builds every page and sub-page view model once, stores them in
 * two dictionaries keyed by enum number, and exposes the one on screen through
 * CurrentStepViewModel, raising change notification. Navigation runs through jumpPage: it skips
 * pages whose CanActive returns false and then calls Active on the page it lands on. A sub-page
 * replaces the shown view model until ReturnFromSubPage puts the main page back. The constructor
 * upgrades and loads settings before creating the pages, and shows the first page last. Closing
 * asks the user to confirm, lets the current page refuse, and then writes the window and column
 * settings back.
 */
using CalibrationClassLibrary;
using LS3300CalSoft.Properties;
using LS3300CalSoft.View;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace LS3300CalSoft.ViewModel
{
    public class MainWindowViewModel : ViewModelBase
    {

        /// <summary>
        /// アプリケーション画面番号
        /// </summary>
        public enum ePageNumber : int
        {
            /// <summary>
            /// The numbers are dictionary keys and also the stepping order, because NextPage adds 1
            /// and PreviewPage subtracts 1. They must stay consecutive from 0 for sequential
            /// navigation to reach each page.
            /// </summary>
            Page_PatternSelector = 0,
            Page_StandbyGuide,
            Page_ReferenceAcConnected,
            Page_ReferenceDcConnected,
            Page_TargetConnected,
            Page_CalibrateExecuter,
            Page_ConfigRestoration,
        }

        /// <summary>
        /// アプリケーションサブ画面番号
        /// </summary>
        public enum eSubPageNumber : int
        {
            /// <summary>
            /// Sub-page numbers are keys into SubViewModelList. SubPage_Undefine (-1) is never
            /// registered and marks that a main page is shown.
            /// </summary>
            SubPage_BothInstrumentConnectionGuide = 0,
            SubPage_TargetManualSettingGuide,
            SubPage_VersionInformation,
            SubPage_OptionSetting,
            SubPage_FileNameConfirmationDialog,
            SubPage_Undefine = -1,
        }

        /// <summary>
        /// Keys are ePageNumber values cast to int. Dictionary.Add throws on a duplicate key, so
        /// each number can be registered only once.
        /// </summary>
        private Dictionary<int, ViewModelBase> ViewModelList = new Dictionary<int, ViewModelBase>();
        /// <summary>
        /// Keys are eSubPageNumber values. It is filled the same way as ViewModelList.
        /// </summary>
        private Dictionary<int, ViewModelBase> SubViewModelList = new Dictionary<int, ViewModelBase>();

        /// <summary>
        /// PageNo keeps the last main page while a sub-page is shown, so Update, EndExecute and
        /// returnFromSubPageNo still act on that main page.
        /// </summary>
        private int PageNo;
        /// <summary>
        /// メイン画面に対するサブ画面の番号(=-1:メイン画面)
        /// </summary>
        private int SubPageNo;
        /// <summary>
        /// 終了指示（=false:ソフト作業中、=true:ソフト終了指示）
        /// </summary>
        private bool terminating;
        /// <summary>
        /// 起動オプション（デモモード）
        /// </summary>
        private const String demoString = "/demo";

        /// <summary>
        /// Backing field of CurrentStepViewModel. It can hold either a main page or a sub-page view
        /// model.
        /// </summary>
        private ViewModelBase currentStepViewModel;
        /// <summary>
        /// Updateボタンの有効フラグ
        /// </summary>
        private bool updateEnabled;

        // コマンド
        private DelegateCommand appOptionCommand;
        /// <summary>
        /// The command fields start null and are created on first access by their property getters.
        /// </summary>
        private DelegateCommand appVersionCommand;
        private DelegateCommand appUpdateCommand;
        private DelegateCommand appEndCommand;

        /// <summary>
        /// キャリブレーションソフトのメイン画面用コンストラクタ
        /// </summary>
        public MainWindowViewModel()
        {
            // The flag starts false, so the first close or End request shows the confirmation
            // dialog.
            terminating = false;

            // 旧形式のオプションを新形式に移行
            upgradePropertySetting();
            // オプションの再読み込み
            restorePropertySetting();

            // ページビューモデルの生成
            newViewModel();

            //  起動オプション
            setStartUpOptions();

            // 初期画面設定
            JumpPage((int)ePageNumber.Page_PatternSelector);
        }

        /// <summary>
        /// 明示的なデストラクタ
        /// </summary>
        public void MainViewModelClose()
        {
        }


#region コマンド処理
#region Optionボタン押下処理
        /// <summary>
        /// Handler for AppOptionCommand. Everything happens in showOptionWindow.
        /// </summary>
        private void AppOptionExecute()
        {
            showOptionWindow();
        }
#endregion
#region Versionボタン押下処理
        private void AppVersionExecute()
        {
            showVersionWindow();
        }
#endregion
#region Updateボタン押下処理
        private void AppUpdateExecute()
        {
            // Update goes to the main page by PageNo even while a sub-page is shown.
            getViewModelBase(getPageNo()).Update();
        }
#endregion
#region Endボタン押下処理
        /// <summary>
        /// Shutdown runs only after EndExecute approves. That approval sets terminating, so a later
        /// EndExecute call returns true without asking again.
        /// </summary>
        private void AppEndExecute()
        {
            // アプリケーション終了
            if (!EndExecute())
            {
                return;
            }
            App.Current.Shutdown();
        }
#endregion
#region 終了要求処理
        /// <summary>
        /// アプリケーション終了要求
        /// </summary>
        /// <returns>ture=終了許可/false=終了不許可</returns>
        internal override bool EndExecute()
        {
            // ソフト終了指示済みなら終了無条件許可
            if (terminating)
            {
                // ソフト終了
                return true;
            }

            // 終了確認OK⇒終了実行
            if (MessageBox.Show(Resources.dialogMessageOfQuitConfirmer,
                Resources.ApplicationTitleString,
                MessageBoxButton.OKCancel,
                MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                // ソフト終了キャンセル
                return false;
            }

            // 各ページは終了要求が通らなければ終了させない
            if (!getViewModelBase(getPageNo()).EndExecute())
            {
                // The current page refused to end. terminating stays false, so the next attempt
                // shows the dialog again.
                return false;
            }

            // The flag is set only after both the user and the current page agree. From then on
            // every EndExecute call returns at once with true.
            terminating = true;

            // ソフト終了
            return true;
        }
#endregion
#region アプリ終了実行
        /// <summary>
        /// 終了処理中フラグセット
        /// </summary>
        internal void setTerminatingFlag()
        {
            // After this call, EndExecute skips both the confirmation dialog and the page check.
            terminating = true;
        }

        /// <summary>
        /// 終了処理中かどうか
        /// </summary>
        /// <returns>ture=終了処理中</returns>
        internal bool getTerminatingFlag()
        {
            return terminating;
        }

        /// <summary>
        /// Windowを閉じる要求（デッドロック対策）
        /// </summary>
        internal void callApplicationShutdown()
        {
            // Dispatcher.Invoke runs Shutdown synchronously on the application's dispatcher
            // thread, so this method can be called from a non-UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
        }
#endregion
#endregion

#region ページビューモデル処理
        /// <summary>
        /// ページビューモデルの生成
        /// </summary>
        private void newViewModel()
        {
            // 画面ページモデルの追加
            AddViewModel((int)ePageNumber.Page_PatternSelector, new PatternSelectorViewModel(this));
            // Each page view model is created once here and given this instance. The same object
            // is reused on every later visit, so page state carries over between visits.
            AddViewModel((int)ePageNumber.Page_StandbyGuide, new StandbyGuideViewModel(this));
            // The AC reference page uses the LS3300 guide and the DC page uses the 2560A guide.
            // Both are subclasses of a reference connection guide.
            AddViewModel((int)ePageNumber.Page_ReferenceAcConnected, new ReferenceConnectionGuideLS3300ViewModel(this));
            AddViewModel((int)ePageNumber.Page_ReferenceDcConnected, new ReferenceConnectionGuide2560AViewModel(this));
            AddViewModel((int)ePageNumber.Page_TargetConnected, new TargetConnectionGuideViewModel(this));
            AddViewModel((int)ePageNumber.Page_CalibrateExecuter, new CalibrationExecuterViewModel(this));
            // This is the highest registered page number. NextPage from here finds no page and
            // shuts the application down.
            AddViewModel((int)ePageNumber.Page_ConfigRestoration, new TargetDisconnectionGuideViewModel(this));

            // 副画面ページモデルの追加
            AddViewModelSub((int)eSubPageNumber.SubPage_BothInstrumentConnectionGuide, new CalibrationExecuterSubViewModel(this));
            // Sub-page view models are looked up through getSubViewModelBase by GoToSubPage and by
            // the Option and Version dialogs.
            AddViewModelSub((int)eSubPageNumber.SubPage_TargetManualSettingGuide, new CalibrationExecuterSubManualGuideViewModel(this));
            AddViewModelSub((int)eSubPageNumber.SubPage_VersionInformation, new VersionDialogViewModel(this));
            AddViewModelSub((int)eSubPageNumber.SubPage_OptionSetting, new OptionDialogViewModel(this));
            AddViewModelSub((int)eSubPageNumber.SubPage_FileNameConfirmationDialog, new FileNameConfirmationDialogViewModel(this));
        }

        /// <summary>
        /// Public registration. Adding a number that is already present throws ArgumentException.
        /// </summary>
        public void AddViewModel(int n, ViewModelBase viewModel)
        {
            ViewModelList.Add(n, viewModel);
        }

        /// <summary>
        /// Returns null for an unregistered number. Only NextPage checks for that; the other
        /// callers use the result directly and so need a registered number.
        /// </summary>
        private ViewModelBase getViewModelBase(int no)
        {
            ViewModelBase viewModel;
            if (ViewModelList.TryGetValue(no, out viewModel))
            {
                return viewModel;
            }
            return null;
        }

        public void AddViewModelSub(int n, ViewModelBase viewModel)
        {
            SubViewModelList.Add(n, viewModel);
        }

        /// <summary>
        /// Same lookup as getViewModelBase, but over the sub-page dictionary. It returns null when
        /// the number is not registered.
        /// </summary>
        public ViewModelBase getSubViewModelBase(int no)
        {
            ViewModelBase viewModel;
            if (SubViewModelList.TryGetValue(no, out viewModel))
            {
                return viewModel;
            }
            return null;
        }

        /// <summary>
        /// ページNoセット
        /// </summary>
        /// <param name="pageNo">ページNo</param>
        private void setPageNo(int pageNo)
        {
            // The Update button is enabled only on the pattern selector page. For example, page 0
            // gives true and page 4 gives false.
            UpdateEnabled = ((ePageNumber)pageNo != ePageNumber.Page_PatternSelector) ? false : true;

            PageNo = pageNo;
            // Moving to any main page also leaves any sub-page.
            SubPageNo = (int)eSubPageNumber.SubPage_Undefine;
            // No view model is created here. It takes the instance built in newViewModel, and the
            // setter notifies the view.
            CurrentStepViewModel = getViewModelBase(pageNo);            // ページビューモデルの生成
        }

        /// <summary>
        /// ページNo取得
        /// </summary>
        /// <returns>ページNo</returns>
        private int getPageNo() { return PageNo; }

        /// <summary>
        /// サブページNoセット
        /// </summary>
        /// <param name="pageNo">サブページNo</param>
        private void goToSubPageNo(int pageNo)
        {
            // PageNo is left unchanged so that returnFromSubPageNo can restore it.
            SubPageNo = pageNo;
            CurrentStepViewModel = getSubViewModelBase(pageNo);         // ページビューモデルの生成
        }

        /// <summary>
        /// サブページNoリターン
        /// </summary>
        private void returnFromSubPageNo()
        {
            // The sub-page number is reset to -1 and the stored main page is shown again.
            SubPageNo = (int)eSubPageNumber.SubPage_Undefine;
            CurrentStepViewModel = getViewModelBase(PageNo);            // ページビューモデルの生成
        }

        /// <summary>
        /// ページNo取得
        /// </summary>
        /// <returns>ページNo</returns>
        private int getSubPageNo() { return SubPageNo; }
#endregion

        /// <summary>
        /// ページのネクストジャンプ
        /// </summary>
        public void NextPage()
        {
            // 表示ページが無ければ終了
            if (getViewModelBase(getPageNo() + 1) == null)
            {
                // Reached when PageNo + 1 has no view model, for example from
                // Page_ConfigRestoration (6) to 7. The application shuts down without calling
                // EndExecute.
                App.Current.Shutdown();
                return;
            }

            // Direction 1 makes adjustPageNo skip forward past pages that decline activation.
            jumpPage(getPageNo() + 1, 1);
        }

        /// <summary>
        /// ページのプレビュージャンプ
        /// </summary>
        public void PreviewPage()
        {
            // Direction -1 makes skipped pages pass backward. Going back from page 3 when page 2
            // declines lands on page 1.
            jumpPage(getPageNo() - 1, -1);
        }

        public void JumpPage(int pageNo)
        {
            // A direct jump always searches forward from pageNo when the target declines
            // activation.
            jumpPage(pageNo, 1);
        }

        /// <summary>
        /// The sub-page number must be registered, because CurrentStepViewModel is used without a
        /// null check.
        /// </summary>
        public void GoToSubPage(int subPageNo)
        {
            // サブページジャンプ
            goToSubPageNo(subPageNo);

            // ビューモデルの起動
            CurrentStepViewModel.Active();
        }

        /// <summary>
        /// The restored main page gets Continue instead of Active, so it is resumed rather than
        /// started again.
        /// </summary>
        public void ReturnFromSubPage()
        {
            // サブページジャンプ
            returnFromSubPageNo();

            // ビューモデルの再起動（=ビューモデルのCurentでは無い方をActiveにする）
            CurrentStepViewModel.Continue();
        }

        /// <summary>
        /// ページジャンプ
        /// </summary>
        /// <param name="pageNo">ジャンプ先のページNo</param>
        /// <param name="direction">ジャンプの方向(1=NextPage / -1=PreviewPage)</param>
        private void jumpPage(int pageNo, int direction)
        {
            // The page is adjusted before setPageNo, so that PageNo, UpdateEnabled and the shown
            // view model all match the page actually used.
            setPageNo(adjustPageNo(pageNo, direction));

            // ビューモデルの起動
            CurrentStepViewModel.Active();
        }

        /// <summary>
        /// Viewのアクティブ調整
        /// </summary>
        /// <param name="pageNo">元となるページNo</param>
        /// <param name="direction">ジャンプ方向</param>
        /// <returns>調整結果のページNo</returns>
        private int adjustPageNo(int pageNo, int direction)
        {
            // ページがアクティブになるまで
            while (getViewModelBase(pageNo).CanActive() == false)
            {
                // 同じ方向にジャンプ
                pageNo += direction;
            }

            return pageNo;
        }

#region OPTION
        // レジストリの保存及び取得関連
        private void upgradePropertySetting()
        {
            // 旧バージョンの設定を移行し、全項目が保存されるようにする
            if(!Settings.Default.IsUpgrated)
            {
                // ApplicationSettingsBase.Upgrade copies values saved by a previous version. The
                // flag is saved so that the upgrade runs only once.
                Settings.Default.Upgrade();
                Settings.Default.IsUpgrated = true;
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Called from Window_Closing after the close is approved. It first writes the stored
        /// column widths back into the width properties, then copies everything into Settings and
        /// saves it.
        /// </summary>
        private void storePropertySetting(Window window)
        {
            //  項目カラム幅の計算値は使用前に既存の手入力値へ戻す
            restoreRecalcuratedPatternColumnWidth();
            // Only point columns 1, 9 and 2 and pattern columns 1 and 2 go through the
            // stored-width arrays. The other widths are saved as they are.
            restoreRecalcuratedPointColumnWidth();
            // ウィンドウ関連
            Settings.Default.WindowRect = window.RestoreBounds;
            Settings.Default.WindowHeight = window.Height;
            Settings.Default.WindowWidth = window.Width;
            Settings.Default.FontSize = FontSize;
            // グリッドスプリッター関連
            Settings.Default.GridSplitterHeight1 = GridSplitterHeight1;
            Settings.Default.GridSplitterHeight2 = GridSplitterHeight2;
            Settings.Default.GridSplitterWidth1 = GridSplitterWidth1;
            Settings.Default.GridSplitterWidth2 = GridSplitterWidth2;
            // パターン選択関連
            Settings.Default.PatternModelColumnWidth = PatternColumnWidth1;
            Settings.Default.PatternContentsColumnWidth = PatternColumnWidth2;
            Settings.Default.PatternFilenameColumnWidth = PatternColumnWidth3;
            // 点検・調整結果リスト関連
            Settings.Default.PointNoColumnWidth = PointColumnWidth1;
            // PointColumnWidth9 belongs to the element column. The array slot for it is index 8 in
            // the recalc and restore methods.
            Settings.Default.PointColumnElementWidth = PointColumnWidth9;
            Settings.Default.PointContentsColumnWidth = PointColumnWidth2;
            Settings.Default.PointResultColumnWidth = PointColumnWidth3;
            Settings.Default.PointMeaureColumnWidth = PointColumnWidth4;
            Settings.Default.PointColumnToleranceWidth = PointColumnWidth5;
            Settings.Default.PointColumnPercentOfSpecWidth = PointColumnWidth6;
            Settings.Default.PointColumnErrorValueWidth = PointColumnWidth7;
            // ターゲット RS232C関連
            Settings.Default.TargetRs232Baudrate = TargetRs232Baudrate;
            Settings.Default.TargetRs232Format = TargetRs232Format;
            Settings.Default.TargetRs232Handshake = TargetRs232Handshake;
            Settings.Default.TargetRs232Terminator = TargetRs232Terminator;
            Settings.Default.TargetRs232PortNo = TargetRs232PortNo;
            // The column visibility flags and the error settings are saved here as well, next to
            // the RS232C values.
            Settings.Default.PointColumnJudge = CalibrationVisibilityJudge;
            Settings.Default.PointColumnTolerance = CalibrationVisibilityTolerance;
            Settings.Default.PointColumnPercentOfSpec = CalibrationVisibilityPercentOfSpec;
            Settings.Default.PointColumnErrorValue = CalibrationVisibilityErrorValue;
            Settings.Default.CalibrationThreshold = CalibrationErrorThreshold;
            Settings.Default.CalibrateErrorValueView = CalibrationErrorValueView;
            Settings.Default.CalibrationErrorStop = CalibrationErrorStop;
            // ファイル名入力ダイアログ表示モード関連
            Settings.Default.FileNameConfirmationDialogShowMode = (int)FileNameConfirmationDialogShowMode;
            // レジストリに保存
            Settings.Default.Save();
        }

        /// <summary>
        /// Runs in the constructor before any page exists. It copies every saved value into the
        /// base-class properties, then fills the stored-width arrays.
        /// </summary>
        private void restorePropertySetting()
        {
            // ウィンドウ関連
            FontSize = Settings.Default.FontSize;
            // グリッドスプリッター関連
            GridSplitterHeight1 = Settings.Default.GridSplitterHeight1;
            GridSplitterHeight2 = Settings.Default.GridSplitterHeight2;
            GridSplitterWidth1 = Settings.Default.GridSplitterWidth1;
            GridSplitterWidth2 = Settings.Default.GridSplitterWidth2;
            // パターン選択関連
            PatternColumnWidth1 = Settings.Default.PatternModelColumnWidth;
            PatternColumnWidth2 = Settings.Default.PatternContentsColumnWidth;
            PatternColumnWidth3 = Settings.Default.PatternFilenameColumnWidth;
            // 点検・調整結果リスト関連
            PointColumnWidth1 = Settings.Default.PointNoColumnWidth;
            PointColumnWidth9 = Settings.Default.PointColumnElementWidth;
            PointColumnWidth2 = Settings.Default.PointContentsColumnWidth;
            PointColumnWidth3 = Settings.Default.PointResultColumnWidth;
            PointColumnWidth4 = Settings.Default.PointMeaureColumnWidth;
            PointColumnWidth5 = Settings.Default.PointColumnToleranceWidth;
            PointColumnWidth6 = Settings.Default.PointColumnPercentOfSpecWidth;
            PointColumnWidth7 = Settings.Default.PointColumnErrorValueWidth;
            // ターゲット RS232C関連
            TargetRs232Baudrate = Settings.Default.TargetRs232Baudrate;
            TargetRs232Format = Settings.Default.TargetRs232Format;
            TargetRs232Handshake = Settings.Default.TargetRs232Handshake;
            TargetRs232Terminator = Settings.Default.TargetRs232Terminator;
            TargetRs232PortNo = Settings.Default.TargetRs232PortNo;
            CalibrationVisibilityJudge = Settings.Default.PointColumnJudge;
            CalibrationVisibilityTolerance = Settings.Default.PointColumnTolerance;
            CalibrationVisibilityPercentOfSpec = Settings.Default.PointColumnPercentOfSpec;
            CalibrationVisibilityErrorValue = Settings.Default.PointColumnErrorValue;
            CalibrationErrorThreshold = Settings.Default.CalibrationThreshold;
            CalibrationErrorValueView = Settings.Default.CalibrateErrorValueView;
            CalibrationErrorStop = Settings.Default.CalibrationErrorStop;
            // ファイル名入力ダイアログ表示モード関連
            FileNameConfirmationDialogShowMode = (eFileNameConfirmationDialogShowMode)(Settings.Default.FileNameConfirmationDialogShowMode);
            //  項目カラム幅を計算
            recalcAndStorePatternColumnWidth();
            // Must run after the widths above are loaded, because it reads their DisplayValue.
            recalcAndStorePointColumnWidth();
        }

        //  パターン選択関連カラム幅の表示値を再計算し退避
        public void recalcAndStorePatternColumnWidth()
        {
            // Stores the current DisplayValue of pattern columns 1 and 2 as pixel DataGridLength
            // values in slots 0 and 1.
            RecalcuratedPatternColumnWidth[0] = new DataGridLength(PatternColumnWidth1.DisplayValue);
            RecalcuratedPatternColumnWidth[1] = new DataGridLength(PatternColumnWidth2.DisplayValue);
        }

        //  パターン選択関連カラム幅の手入力値を再計算前に戻す
        public void restoreRecalcuratedPatternColumnWidth()
        {
            // Writes the stored slots 0 and 1 back into pattern columns 1 and 2.
            PatternColumnWidth1 = RecalcuratedPatternColumnWidth[0];
            PatternColumnWidth2 = RecalcuratedPatternColumnWidth[1];
        }

        //  点検・調整結果リスト関連カラム幅の表示値を再計算し退避
        public void recalcAndStorePointColumnWidth()
        {
            // The array index is the column number minus one: column 1 goes to 0, column 9 to 8,
            // column 2 to 1.
            RecalcuratedPointColumnWidth[0] = new DataGridLength(PointColumnWidth1.DisplayValue);
            RecalcuratedPointColumnWidth[8] = new DataGridLength(PointColumnWidth9.DisplayValue);
            RecalcuratedPointColumnWidth[1] = new DataGridLength(PointColumnWidth2.DisplayValue);
        }

        //  点検・調整結果リスト関連カラム幅の手入力値を再計算前に戻す
        public void restoreRecalcuratedPointColumnWidth()
        {
            // Writes slots 0, 8 and 1 back into point columns 1, 9 and 2, matching
            // recalcAndStorePointColumnWidth.
            PointColumnWidth1 = RecalcuratedPointColumnWidth[0];
            PointColumnWidth9 = RecalcuratedPointColumnWidth[8];
            PointColumnWidth2 = RecalcuratedPointColumnWidth[1];
        }
#endregion

        /// <summary>
        /// 起動オプションのセットアップ
        /// </summary>
        private void setStartUpOptions()
        {
            // デモモード
            if (IsStartUpOption(demoString, App.CommandLineArgs))
            {
                // Demo mode is set only when "/demo" appears among the command-line arguments.
                // Otherwise IsDemoMode is left unchanged.
                IsDemoMode = true;
            }
        }

        private delegate void DelegateFunction();	// デリゲートメソッド定義

        private void showOptionWindow()
        {
            // The option view model is reused from the sub-page dictionary. Active is called
            // before the current values are copied in, so those copies overwrite whatever Active
            // sets.
            OptionDialog dialog = new OptionDialog();
            OptionDialogViewModel vm = (OptionDialogViewModel)getSubViewModelBase((int)eSubPageNumber.SubPage_OptionSetting);
            vm.Active();
            //  表示中の文字サイズを初期値へ反映
            vm.FontSizeSelect = FontSize;
            //  判定値の表示・非表示を初期値へ反映
            vm.CheckTolerance = (CalibrationVisibilityTolerance != Visibility.Visible) ? false : true;
            //  スペック比の表示・非表示を初期値へ反映
            vm.CheckSpecorAbs = (CalibrationVisibilityPercentOfSpec != Visibility.Visible) ? false : true;
            vm.CheckErrorValueView = CalibrationErrorValueView;
            vm.CheckJudge = (CalibrationVisibilityJudge != Visibility.Visible) ? false : true;
            vm.CheckErrorStop = CalibrationErrorStop;
            vm.ErrorThreshold = CalibrationErrorThreshold;
            // The checkbox is true for any mode other than ShownEveryTime.
            vm.CheckFileNameConfirmationDialogUnshown = (FileNameConfirmationDialogShowMode != eFileNameConfirmationDialogShowMode.ShownEveryTime) ? true : false;
            dialog.DataContext = vm;
            // ShowDialog blocks until the dialog closes. Changes are applied only when the dialog
            // view model reports IsResultOk.
            dialog.ShowDialog();
            if (vm.IsResultOk)
            {
                // Visibility, stop and threshold values go to the current main page's view model.
                // Font size, error-value view and dialog mode are set on this instance.
                ViewModelBase vmb = getViewModelBase(getPageNo());
                //  文字サイズの反映
                FontSize = vm.FontSizeSelect;
                //  判定値の表示・非表示を反映
                vmb.CalibrationVisibilityTolerance = vm.CheckTolerance ? Visibility.Visible : Visibility.Collapsed;
                //  ERROR値の反映
                CalibrationErrorValueView = vm.CheckErrorValueView;
                //  スペック比・誤差値の表示・非表示を反映
                vmb.CalibrationVisibilityPercentOfSpec = vm.CheckSpecorAbs ? Visibility.Visible : Visibility.Collapsed;
                // The error-value column always takes the opposite visibility of the
                // percent-of-spec column, so exactly one of the two is visible.
                vmb.CalibrationVisibilityErrorValue = vm.CheckSpecorAbs ? Visibility.Collapsed : Visibility.Visible;
                //  評価結果の表示・不表示を反映
                vmb.CalibrationVisibilityJudge = vm.CheckJudge ? Visibility.Visible : Visibility.Collapsed;
                vmb.CalibrationErrorStop = vm.CheckErrorStop;
                vmb.CalibrationErrorThreshold = vm.ErrorThreshold;
                // Unchecking sets the mode back to ShownEveryTime. Checking changes only
                // ShownEveryTime to ShownOnce and keeps any other mode as it is.
                if(!vm.CheckFileNameConfirmationDialogUnshown)
                {
                    FileNameConfirmationDialogShowMode = eFileNameConfirmationDialogShowMode.ShownEveryTime;
                }
                else
                {
                    if(FileNameConfirmationDialogShowMode == eFileNameConfirmationDialogShowMode.ShownEveryTime)
                    {
                        FileNameConfirmationDialogShowMode = eFileNameConfirmationDialogShowMode.ShownOnce;
                    }
                }
            }
        }

        private void showVersionWindow()
        {
            // The version sub-page view model is activated, then shown in a modal dialog. No
            // result is read back.
            VersionDialog dialog = new VersionDialog();
            ViewModelBase vm = getSubViewModelBase((int)eSubPageNumber.SubPage_VersionInformation);
            vm.Active();
            dialog.DataContext = vm;
            dialog.ShowDialog();
        }

#region プロパティ
        /// <summary>
        /// 現在表示中のビューモデル
        /// </summary>
        public ViewModelBase CurrentStepViewModel
        {
            get
            {
                return currentStepViewModel;
            }
            set
            {
                // The setter raises PropertyChanged on every assignment, even when the value is
                // the same, so the view always refreshes.
                currentStepViewModel = value;
                RaisePropertyChanged("CurrentStepViewModel");
            }
        }

        public bool UpdateEnabled
        {
            get { return updateEnabled; }
            set
            {
                // Bound to the Update button's enabled state. It is changed only by setPageNo.
                updateEnabled = value;
                RaisePropertyChanged("UpdateEnabled");
            }
        }
#endregion


#region コマンド処理
        public DelegateCommand AppOptionCommand
        {
            get
            {
                // The command is created on first access and the same instance is returned
                // afterwards. Its CanExecute always returns true.
                if (appOptionCommand == null)
                {
                    appOptionCommand = new DelegateCommand(AppOptionExecute, CanAppOptionExecute);
                }
                return appOptionCommand;
            }
        }

        private bool CanAppOptionExecute()
        {
            return true;
        }

        public DelegateCommand AppVersionCommand
        {
            get
            {
                if (appVersionCommand == null)
                {
                    appVersionCommand = new DelegateCommand(AppVersionExecute, CanAppVersionExecute);
                }
                return appVersionCommand;
            }
        }

        /// <summary>
        /// The Update command is always executable here. Whether the button is enabled depends on
        /// UpdateEnabled.
        /// </summary>
        private bool CanAppUpdateExecute()
        {
            return true;
        }

        public DelegateCommand AppUpdateCommand
        {
            get
            {
                if (appUpdateCommand == null)
                {
                    appUpdateCommand = new DelegateCommand(AppUpdateExecute, CanAppUpdateExecute);
                }
                return appUpdateCommand;
            }
        }

        private bool CanAppVersionExecute()
        {
            return true;
        }
        
        public DelegateCommand AppEndCommand
        {
            get
            {
                if (appEndCommand == null)
                {
                    appEndCommand = new DelegateCommand(AppEndExecute, CanAppEndExecute);
                }
                return appEndCommand;
            }
        }

        private bool CanAppEndExecute()
        {
            return true;
        }


        /// <summary>
        /// Window_Loaded does nothing.
        /// </summary>
        public void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Cancels the close when EndExecute refuses. If AppEndExecute already got approval,
        /// terminating makes this pass without a second dialog.
        /// </summary>
        public void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // アプリケーション終了
            if (!EndExecute())
            {
                // 終了キャンセル
                e.Cancel = true;
                return;
            }

            // storePropertySetting reads RestoreBounds and the size from this window, so sender
            // must be the closing Window.
            Window myWindow = sender as Window;

            // レジストリに保存
            storePropertySetting(myWindow);
        }
#endregion
    }
}
