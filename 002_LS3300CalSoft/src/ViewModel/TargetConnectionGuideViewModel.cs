/*
 * Runs the page where the user chooses how the target instrument is reached, optionally tests that
 * link and reads a backup from the target, and then moves to the next page. Button commands and
 * the library callback notify all turn into eViewModelEvent values for changeState. changeState
 * runs the step for the current eViewModelState under a shared lock and ends in setState. setState
 * refreshes the instruction text, and updateControlAttribute then recomputes which buttons and
 * fields are shown or enabled. The menu dictionaries translate between combo box texts and the
 * integers cast to cTargetInstrument enums when parameters are pushed to the instrument. Active
 * must run first, because initialize creates the lock object, fetches the instrument and backup
 * objects and registers this object as their observer.
 */
using CalibrationClassLibrary;
using LS3300CalSoft.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LS3300CalSoft.ViewModel
{
    /// <summary>
    /// Implements iLibraryObserver so the instrument and backup objects can call notify; in this
    /// class that callback is the only source of the Complete event.
    /// </summary>
    public class TargetConnectionGuideViewModel : ViewModelBase, iLibraryObserver
    {
        /// <summary>
        /// Target instrument, fetched from the target manager in targetInitialize; it is null until
        /// Active runs, a case that only targetClose checks for.
        /// </summary>
        private cTargetInstrument instrument;
        /// <summary>
        /// Backup manager, fetched in targetInitialize; its return value is checked after a backup
        /// completes and after an abort completes.
        /// </summary>
        private cBackupManager backup;
        /// <summary>
        /// Lock object shared by every caller of changeState except the Dummy refresh; it is
        /// created in initialize, so a command or notify arriving before Active would lock on null
        /// and throw ArgumentNullException.
        /// </summary>
        private object threadSafeObject = null;

        private enum eTargetConnectOperation
        {
            Calibrate_NotConnect,
            Calibrate_DisConnect,
            Calibrate_Connect,
            Calibrate_Matched
        }

        /// <summary>
        /// Display texts for remote interfaces. Keys are cast to and from
        /// cTargetInstrument.eRemoteInterface, so each key must equal the matching enum value; the
        /// texts are what the combo box and TargetInterfaceParameter hold.
        /// </summary>
        Dictionary<int, string> menuRemoteInterface = new Dictionary<int, string>() {
            { 0 , Resources.contentsOfNone },
            { 1 , "USB" },
            { 2 , "GP-IB" },
            { 3 , "Ethernet" },
            { 4 , "RS-232" },
        };

        /// <summary>
        /// Baud rate texts whose keys are cast to eRS232BoudRate in targetSetParameter; for example
        /// the selected text "9600bps" is stored under key 3, which is passed on as
        /// (eRS232BoudRate)3.
        /// </summary>
        Dictionary<int, string> menuBaudrate = new Dictionary<int, string> {
            { 0 , "1200bps" },
            { 1 , "2400bps" },
            { 2 , "4800bps" },
            { 3 , "9600bps" },
            { 4 , "19200bps" },
            { 5 , "38400bps" },
            { 6 , "57600bps" },
            { 7 , "115200bps" },
        };

        /// <summary>
        /// Serial frame formats; the key stored for the selected text is cast to eRS232Format when
        /// the RS-232 parameters are sent.
        /// </summary>
        Dictionary<int, string> menuFormat = new Dictionary<int, string> {
            { 0 , "8Bit,NoParity,1StopBit" },
            { 1 , "7Bit,EvenParity,1StopBit" },
            { 2 , "7Bit,OddParity,1StopBit" },
            { 3 , "8Bit,OddParity,1StopBit" },
            { 4 , "7Bit,NoParity,1.5StopBit" },
            { 5 , "8Bit,NoParity,2StopBit" },
        };

        /// <summary>
        /// Handshake choices; the key is cast to eRS232Handshaking, and key 0 shows the localized
        /// none text.
        /// </summary>
        Dictionary<int, string> menuHandshake = new Dictionary<int, string> {
            { 0 , Resources.contentsOfNone },
            { 1 , "XON/XOFF" },
            { 2 , "CTS-RTS" },
        };

        /// <summary>
        /// Terminator texts shared by the GP-IB and RS-232 lists; the key is cast to eDelimiterEoi
        /// in targetSetParameter, while the subset offered comes from the instrument.
        /// </summary>
        Dictionary<int, string> menuTerminator = new Dictionary<int, string> {
            { 0 , "CR+LF" },
            { 1 , "CR+EOI" },
            { 2 , "CR" },
            { 3 , "LF+EOI" },
            { 4 , "LF" },
            { 5 , "EOI" },
        };

        //画面状態
        public enum eViewModelState
        {
            Disconnect,
            Disconnecting,
            Connecting,
            Connect,
            Backupping,
            /// <summary>
            /// Starting value of viewModelState until initialize sets Disconnect; changeState and
            /// updateControlAttribute have no case for it, so events leave it unchanged and
            /// EndExecute returns true.
            /// </summary>
            Undefine = -1,
        };

        //操作種別
        private enum eViewModelEvent
        {
            /// <summary>
            /// Matches no case in changeState, so raising it only re-runs setState for the current
            /// state, which refreshes the instruction text and control flags; the
            /// TargetInterfaceParameter setter uses it that way.
            /// </summary>
            Dummy,
            ConnectButton,
            AbortButton,
            DisconnectButton,
            OkButton,
            /// <summary>
            /// Raised only from notify. Its meaning depends on the state: the connection test
            /// finished in Connecting, the backup finished in Backupping, and the abort finished in
            /// Disconnecting.
            /// </summary>
            Complete,
        };

        //画面状態に応じたメッセージ
        private Dictionary<eViewModelState, string> InstructionStringList = new Dictionary<eViewModelState, string>() {
            { eViewModelState.Disconnect, Resources.InfomationMessageOfWiring + Resources.InfomationMessageOfTargetSetParameter },
            { eViewModelState.Disconnecting, Resources.InfomationMessageOfDisconnecting + Resources.InfomationMessageOfPleaseWait },
            { eViewModelState.Connecting, Resources.InfomationMessageOfConnecting + Resources.InfomationMessageOfPleaseWait },
            { eViewModelState.Connect, Resources.InfomationMessageOfNextBotton },
            { eViewModelState.Backupping, Resources.InfomationMessageOfBackup + Resources.InfomationMessageOfPleaseWait },
        };

        //画面状態
        private eViewModelState viewModelState = eViewModelState.Undefine;

        //イメージサウース
        private string imageSourcePath = @"Image/2_TargetGuide2.jpg";

        //ターゲット機器型式
        private string targetModel = "";

        //ターゲット機器シリアル番号
        private string targetSerialNumber = "";
        /// <summary>
        /// Whether the serial number box can be edited; updateControlAttribute sets it per state,
        /// and targetUpdateSerialNumber reads it to decide whether to overwrite the box from the
        /// instrument.
        /// </summary>
        private bool targetSerialNumberFocusble = false;

        //IEEE488等等検索結果コンボボックス
        private ObservableCollection<string> gpibTerminatorList;
        private ObservableCollection<string> rs232BaudrateList;
        private ObservableCollection<string> rs232FormatList;
        private ObservableCollection<string> rs232HandshakeList;
        private ObservableCollection<string> rs232TerminatorList;
        private ObservableCollection < string> remoteUsbSerialNumberList;
        private bool remoteParameterFocusble = false;
        /// <summary>
        /// Display texts of the interfaces the instrument enables, in the instrument's order; built
        /// in initializeRemoteInterface.
        /// </summary>
        private string[] remoteInterfaceList;

        //ターゲット接続済ロベル
        private string targetConnected = "";

        //操作の有効性フラグ
        private bool canPrevExecuteFlag = false;
        private bool canOkExecuteFlag = false;

        /// <summary>
        /// Captions for up to five remote parameter fields; updateControlRemoteParamter fills them
        /// per interface, for example all five for RS-232 and only the first for USB or Ethernet.
        /// </summary>
        private string targetRemoteInterfaceHeader0 = "";
        private string targetRemoteInterfaceHeader1 = "";
        private string targetRemoteInterfaceHeader2 = "";
        private string targetRemoteInterfaceHeader3 = "";
        private string targetRemoteInterfaceHeader4 = "";

        /// <summary>
        /// Panel visibilities per interface; updateControlRemoteParamter shows only the selected
        /// interface's panel (plus the GP-IB terminator when it applies) and hides all of them for
        /// the none entry or an unknown key.
        /// </summary>
        private System.Windows.Visibility visibilityRemoteUsbParameterFlag = System.Windows.Visibility.Hidden;
        private System.Windows.Visibility visibilityRemoteRS232ParameterFlag = System.Windows.Visibility.Hidden;
        private string remoteUsbSerialNumberSelectedItem = "";
        private System.Windows.Visibility visibilityRemoteGpibParameterFlag = System.Windows.Visibility.Hidden;
        private System.Windows.Visibility visibilityRemoteGpibTerminatorFlag = System.Windows.Visibility.Hidden;
        private System.Windows.Visibility visibilityRemoteEthernetParameterFlag = System.Windows.Visibility.Hidden;
        private System.Windows.Visibility visibilitySerialHeaderParameterFlag = System.Windows.Visibility.Hidden;

        /// <summary>
        /// Visible/enabled pairs for the confirm, abort and disconnect buttons; the starting values
        /// are overwritten by updateControlAttribute as soon as setState runs for a handled state.
        /// </summary>
        private System.Windows.Visibility visibilityConfirmExecuteFlag = System.Windows.Visibility.Hidden;
        private bool canConfirmExecuteFlag = true;
        private System.Windows.Visibility visibilityAbortExecuteFlag = System.Windows.Visibility.Hidden;
        private bool canAbortExecuteFlag = true;
        private System.Windows.Visibility visibilityDisconnectExecuteFlag = System.Windows.Visibility.Hidden;
        private bool canDisconnectExecuteFlag = true;
        /// <summary>
        /// Set false when the properties are reset and true once targetUpdateProperty has loaded
        /// the model.
        /// </summary>
        private bool isFocused = false;

        /// <summary>
        /// Written only through setState, which skips the write and the change notification when
        /// the value is the same.
        /// </summary>
        public eViewModelState ViewModelState {
            set {
                this.viewModelState = value;
                this.RaisePropertyChanged("ViewModelState");
            }
            get { return this.viewModelState; }
        }

        //イメージファイル（モデル毎）
        public string ImageSourcePath {
            set {
                this.imageSourcePath = value;
                this.RaisePropertyChanged("ImageSourcePath");
            }
            get { return this.imageSourcePath; }
        }

        //型式
        public string TargetModel {
            set {
                this.targetModel = value;
                this.RaisePropertyChanged("TargetModel");
            }
            get { return this.targetModel; }
        }

        //シリアル番号
        public string TargetSerialNumber {
            // Re-evaluates button state on every edit, so with the none interface the first typed
            // character enables OK and clearing the box disables it; updateControlAttribute runs
            // before the change notification.
            set {
                this.targetSerialNumber = value;
                this.updateControlAttribute();
                this.RaisePropertyChanged("TargetSerialNumber");
            }
            get { return this.targetSerialNumber; }
        }

        public bool TargetSerialNumberFocusble {
            set
            {
                this.targetSerialNumberFocusble = value;
                this.RaisePropertyChanged("TargetSerialNumberFocusble");
            }
            get { return this.targetSerialNumberFocusble; }
        }

        //ターゲット接続済みレベル（一致、不一致、なし）
        public string TargetConnected {
            set { this.targetConnected = value; this.RaisePropertyChanged("TargetConnected"); }
            get { return this.targetConnected; }
        }

        public string TargetRemoteInterfaceHeader0 {
            set {
                this.targetRemoteInterfaceHeader0 = value;
                this.RaisePropertyChanged("TargetRemoteInterfaceHeader0");
            }
            get { return this.targetRemoteInterfaceHeader0; }
        }

        public string TargetRemoteInterfaceHeader1 {
            set { this.targetRemoteInterfaceHeader1 = value; this.RaisePropertyChanged("TargetRemoteInterfaceHeader1"); }
            get { return this.targetRemoteInterfaceHeader1; }
        }

        public string TargetRemoteInterfaceHeader2 {
            set { this.targetRemoteInterfaceHeader2 = value; this.RaisePropertyChanged("TargetRemoteInterfaceHeader2"); }
            get { return this.targetRemoteInterfaceHeader2; }
        }

        public string TargetRemoteInterfaceHeader3 {
            set
            {
                this.targetRemoteInterfaceHeader3 = value;
                this.RaisePropertyChanged("TargetRemoteInterfaceHeader3");
            }
            get { return this.targetRemoteInterfaceHeader3; }
        }

        public string TargetRemoteInterfaceHeader4 {
            set {
                this.targetRemoteInterfaceHeader4 = value;
                this.RaisePropertyChanged("TargetRemoteInterfaceHeader4");
            }
            get { return this.targetRemoteInterfaceHeader4; }
        }

        public System.Windows.Visibility VisibilityRemoteUsbParameterFlag {
            set {
                this.visibilityRemoteUsbParameterFlag = value;
                this.RaisePropertyChanged("VisibilityRemoteUsbParameterFlag");
            }
            get { return this.visibilityRemoteUsbParameterFlag; }
        }

        public System.Windows.Visibility VisibilityRemoteRS232ParameterFlag {
            set {
                this.visibilityRemoteRS232ParameterFlag = value;
                this.RaisePropertyChanged("VisibilityRemoteRS232ParameterFlag");
            }
            get { return this.visibilityRemoteRS232ParameterFlag; }
        }

        public ObservableCollection<string> GpibTerminatorList {
            set {
                this.gpibTerminatorList = value;
                this.RaisePropertyChanged("GpibTerminatorList");
            }
            get { return this.gpibTerminatorList; }
        }

        public ObservableCollection<string> Rs232BaudrateList {
            set {
                this.rs232BaudrateList = value;
                this.RaisePropertyChanged("Rs232BaudrateList");
            }
            get { return this.rs232BaudrateList; }
        }

        public ObservableCollection<string> Rs232FormatList {
            set {
                this.rs232FormatList = value;
                this.RaisePropertyChanged("Rs232FormatList");
            }
            get { return this.rs232FormatList; }
        }

        public ObservableCollection<string> Rs232HandshakeList {
            set {
                this.rs232HandshakeList = value;
                this.RaisePropertyChanged("Rs232HandshakeList");
            }
            get { return this.rs232HandshakeList; }
        }

        public ObservableCollection<string> Rs232TerminatorList {
            set {
                this.rs232TerminatorList = value;
                this.RaisePropertyChanged("Rs232TerminatorList");
            }
            get { return this.rs232TerminatorList; }
        }

        public ObservableCollection<string> RemoteUsbSerialNumberList{
            set {
                this.remoteUsbSerialNumberList = value;
                this.RaisePropertyChanged("RemoteUsbSerialNumberList");
            }
            get { return this.remoteUsbSerialNumberList; }
        }
        /// <summary>
        /// Raises no change notification, so writing it from code does not update a bound control;
        /// targetSetParameter reads it as the USB parameter when opening.
        /// </summary>
        public string RemoteUsbSerialNumberSelectedItem {
            set { this.remoteUsbSerialNumberSelectedItem = value;}
            get { return this.remoteUsbSerialNumberSelectedItem;}
        }

        public System.Windows.Visibility VisibilityRemoteGpibParameterFlag {
            set {
                this.visibilityRemoteGpibParameterFlag = value;
                this.RaisePropertyChanged("VisibilityRemoteGpibParameterFlag");
            }
            get { return this.visibilityRemoteGpibParameterFlag; }
        }

        public System.Windows.Visibility VisibilityRemoteGpibTerminatorFlag {
            set {
                this.visibilityRemoteGpibTerminatorFlag = value;
                this.RaisePropertyChanged("VisibilityRemoteGpibTerminatorFlag");
            }
            get { return this.visibilityRemoteGpibTerminatorFlag; }
        }

        public System.Windows.Visibility VisibilityRemoteEthernetParameterFlag {
            set {
                this.visibilityRemoteEthernetParameterFlag = value;
                this.RaisePropertyChanged("VisibilityRemoteEthernetParameterFlag");
            }
            get { return this.visibilityRemoteEthernetParameterFlag; }
        }

        public System.Windows.Visibility VisibilitySerialHeaderParameterFlag {
            set {
                this.visibilitySerialHeaderParameterFlag = value;
                this.RaisePropertyChanged("VisibilitySerialHeaderParameterFlag");
            }
            get { return this.visibilitySerialHeaderParameterFlag; }
        }

        public bool RemoteParameterFocusble {
            set
            {
                this.remoteParameterFocusble = value;
                this.RaisePropertyChanged("RemoteParameterFocusble");
            }
            get { return this.remoteParameterFocusble; }
        }

        public string[] RemoteInterfaceList
        {
            set
            {
                this.remoteInterfaceList = value;
                this.RaisePropertyChanged("RemoteInterfaceList");
            }
            get { return this.remoteInterfaceList; }
        }

        /// <summary>
        /// Each change of the chosen interface pushes it to the instrument, loads that interface's
        /// image, and re-runs setState through the Dummy event, which refreshes the instruction
        /// text and OK/confirm availability. It then lays out the matching parameter fields. The
        /// Dummy pass runs without taking the lock.
        /// </summary>
        public override string TargetInterfaceParameter
        {
            set
            {
                base.TargetInterfaceParameter = value;
                targetSetRemoteInterface();
                targetUpdateImageSourcePath();
                this.changeState(eViewModelEvent.Dummy);
                this.updateControlRemoteParamter();
            }
            get { return base.TargetInterfaceParameter; }
        }

        public System.Windows.Visibility VisibilityConfirmExecuteFlag {
            set
            {
                this.visibilityConfirmExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityConfirmExecuteFlag");
            }
            get { return this.visibilityConfirmExecuteFlag; }
        }

        public bool CanConfirmExecuteFlag
        {
            set
            {
                this.canConfirmExecuteFlag = value;
                this.RaisePropertyChanged("CanConfirmExecuteFlag");
            }
            get { return this.canConfirmExecuteFlag; }
        }


        public System.Windows.Visibility VisibilityAbortExecuteFlag {
            set
            {
                this.visibilityAbortExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityAbortExecuteFlag");
            }
            get { return this.visibilityAbortExecuteFlag; }
        }

        public bool CanAbortExecuteFlag
        {
            set
            {
                this.canAbortExecuteFlag = value;
                this.RaisePropertyChanged("CanAbortExecuteFlag");
            }
            get { return this.canAbortExecuteFlag; }
        }


        public System.Windows.Visibility VisibilityDisconnectExecuteFlag {
            set
            {
                this.visibilityDisconnectExecuteFlag = value;
                this.RaisePropertyChanged("VisibilityDisconnectExecuteFlag");
            }
            get { return this.visibilityDisconnectExecuteFlag; }
        }

        public bool CanDisconnectExecuteFlag
        {
            set
            {
                this.canDisconnectExecuteFlag = value;
                this.RaisePropertyChanged("CanDisconnectExecuteFlag");
            }
            get { return this.canDisconnectExecuteFlag; }
        }

        public bool CanPrevExecuteFlag {
            set
            {
                this.canPrevExecuteFlag = value;
                this.RaisePropertyChanged("CanPrevExecuteFlag");
            }
            get { return this.canPrevExecuteFlag; }
        }

        public bool CanOkExecuteFlag {
            set
            {
                this.canOkExecuteFlag = value;
                this.RaisePropertyChanged("CanOkExecuteFlag");
            }
            get { return this.canOkExecuteFlag; }
        }

        public bool IsFocused
        {
            set
            {
                this.isFocused = value;
                this.RaisePropertyChanged("IsFocused");
            }
            get { return this.isFocused; }
        }

        private DelegateCommand confirmCommand;
        /// <summary>
        /// Commands are created on first access. Every can-execute delegate returns true, so
        /// per-state availability is carried by the Can...ExecuteFlag properties rather than by the
        /// commands.
        /// </summary>
        public DelegateCommand ConfirmCommand
        {
            get
            {
                if (this.confirmCommand == null)
                {
                    this.confirmCommand = new DelegateCommand(this.ConfirmExecute, this.CanConfirmExecute);
                }
                return confirmCommand;
            }
        }

        private bool CanConfirmExecute()
        {
            return true;
        }


        private DelegateCommand disconnectCommand;
        public DelegateCommand DisconnectCommand
        {
            get
            {
                if (this.disconnectCommand == null)
                {
                    this.disconnectCommand = new DelegateCommand(this.DisconnectExecute, this.CanDisconnectExecute);
                }
                return disconnectCommand;
            }
        }

        private bool CanDisconnectExecute()
        {
            return true;
        }


        private DelegateCommand prevCommand;
        public DelegateCommand PrevCommand
        {
            get
            {
                if (this.prevCommand == null)
                {
                    this.prevCommand = new DelegateCommand(this.PrevExecute, this.CanPrevExecute);
                }
                return prevCommand;
            }
        }

        private bool CanPrevExecute()
        {
            return true;
        }


        private DelegateCommand okCommand;
        public DelegateCommand OKCommand
        {
            get
            {
                if (this.okCommand == null)
                {
                    this.okCommand = new DelegateCommand(this.OkExecute, this.CanOkExecute);
                }
                return okCommand;
            }
        }

        //OK可否状態を返す
        private bool CanOkExecute()
        {
            return true;
        }

        //コンストラクタ
        public TargetConnectionGuideViewModel(MainWindowViewModel main) : base(main)
        {
        }

        //リソースロード
        public override bool Active()
        {
            // When CanActive is false, the page is left uninitialized and false is returned.
            // Otherwise the page is rebuilt and then filled from the instrument; initialize must
            // come first because targetUpdateProperty reads the instrument it fetches.
            if (!this.CanActive()) return false;

            this.initialize();

            this.targetUpdateProperty();

            return true;
        }

        protected override void initialize() {
            this.threadSafeObject = new object();
            //初期化
            targetInitialize();
            // The instrument is fetched before the properties are reset, because setting
            // TargetSerialNumber runs updateControlAttribute, which may query it.
            this.targetInitializeProperty();
            // Closes any connection still open from an earlier visit, so the page starts
            // disconnected.
            targetClose();

            this.initializeRemoteInterface();

            // Rebuilding each option list keeps a previously chosen value only if the instrument
            // still offers it; otherwise the first offered value is selected.
            this.initializeRemoteGpibInterface();
            this.initializeRemoteRs232Interface();

            // Lays out the parameter fields for whatever interface the base already holds, before
            // the state is set.
            this.updateControlRemoteParamter();

            //状態設定
            setState(eViewModelState.Disconnect);
        }

        /// <summary>
        /// Calls targetFinalize with its default. Leaving forward therefore clears the calibration
        /// results, writes the backup file and unregisters both observers, without closing the
        /// target.
        /// </summary>
        protected override void finalize() {
            targetFinalize();
        }

        //操作終了時処理
        internal override bool EndExecute()
        {
            bool ret = true;
            // Decides whether the application may close now. In Disconnect and Connect, and in
            // Undefine (which matches no case), it shuts the manager down and returns true. While
            // an operation runs it sets the terminating flag, aborts the connection test or
            // backup, and returns false; the later Complete sees the flag in changeState and shuts
            // down then. In Disconnecting an abort is already under way, so only the flag is set.
            switch (this.ViewModelState) {
                case eViewModelState.Disconnect:
                    App.manager.shutdown();
                    break;
                case eViewModelState.Disconnecting:
                    mainViewModel.setTerminatingFlag();
                    ret = false;
                    break;
                case eViewModelState.Connecting:
                    mainViewModel.setTerminatingFlag();
                    instrumentsAbort();
                    ret = false;
                    break;
                case eViewModelState.Backupping:
                    mainViewModel.setTerminatingFlag();
                    backup.abort();
                    ret = false;
                    break;
                case eViewModelState.Connect:
                    App.manager.shutdown();
                    break;
            }
            return ret;
        }

        //各ボタンのViewModelのメソッド
        //接続確認ボタンが押された場合の処理
        private void ConfirmExecute()
        {
            
            // The shared lock serializes this event with notify and the other handlers, so only
            // one state step runs at a time.
            lock (this.threadSafeObject)
            {
                this.changeState(eViewModelEvent.ConnectButton);
            }
        }

        //中止ボタンが押された場合の処理
        virtual protected void AbortExecute()
        {
            lock (this.threadSafeObject)
            {
                this.changeState(eViewModelEvent.AbortButton);
            }
        }

        //切断ボタンが押された場合の処理
        private void DisconnectExecute()
        {
            // While a connection test or backup runs, the disconnect button acts as abort. In this
            // class this is the only route to the abort event during Connecting, because the abort
            // button is hidden there.
            if (eViewModelState.Connecting == this.ViewModelState ||
                eViewModelState.Backupping == this.ViewModelState)
            {
                this.AbortExecute();
                return;
            }

            lock (this.threadSafeObject)
            {
                this.changeState(eViewModelEvent.DisconnectButton);
            }
        }

        //戻るボタンが押された場合の処理
        virtual protected void PrevExecute()
        {
            //ターゲットを閉じる
            targetFinalize(false);
            // Going back closes the target and unregisters the observers through
            // targetFinalize(false), without clearing calibration results or writing a backup, and
            // bypasses the lock and the state machine.
            mainViewModel.PreviewPage();
        }

        //OKボタンが押された場合の処理
        private void OkExecute()
        {
            lock (this.threadSafeObject)
            {
                this.changeState(eViewModelEvent.OkButton);
            }
        }

        //Libraryの処理が完了したイベント
        public void notify(int factor, uint n){
            // Both arguments are ignored: every notification is taken as completion of whatever
            // the current state is waiting for.
            lock (this.threadSafeObject) {
                this.changeState(eViewModelEvent.Complete);
            }
        }

        //状態と操作によりシーケンスを実行する
        private void changeState(eViewModelEvent ev){
            // currentState starts as the present state, so an event with no step in this state
            // leaves it unchanged; the setState at the end still runs and refreshes the
            // instruction text and controls.
            eViewModelState currentState = this.viewModelState;
            switch (this.viewModelState) {
                case eViewModelState.Disconnect:
                    switch (ev)
                    {
                        //接続テスト
                        case eViewModelEvent.ConnectButton:
                            //校正器、ターゲット間の接続確認
                            this.targetOpen();
                            // Clears the previous report before the new test starts.
                            this.setReportMessage("", false);
                            currentState = eViewModelState.Connecting;
                            break;

                        //次へ
                        case eViewModelEvent.OkButton:
                            //シリアル番号をターゲットに設定
                            this.targetSetSerialNumber();

                            //クリーンアップ
                            this.finalize();

                            //次画面に遷移
                            this.mainViewModel.NextPage();
                            // With no connection test, OK writes the typed serial number, runs
                            // finalize (clear results, write backup file, unregister observers)
                            // and moves on; the state stays Disconnect, so the final setState only
                            // refreshes this page.
                            break;
                        default:
                            break;
                    }
                    break;
                case eViewModelState.Disconnecting:
                    // An abort has finished. If a window close was requested meanwhile, the flag
                    // set by EndExecute makes the application shut down without a state change.
                    // Otherwise the status and serial number are refreshed, the target is closed,
                    // and an error from the instrument (or, failing that, from the backup) is
                    // reported. Both abort requests are then cleared so the next test does not
                    // start aborted.
                    if (eViewModelEvent.Complete == ev)
                    {
                        //中止時にメインウィンドウのクローズボタン操作がなされた場合
                        if(mainViewModel.getTerminatingFlag()){
                            App.manager.shutdown();
                            mainViewModel.callApplicationShutdown();
                            return;
                        }

                        //接続状態の更新
                        targetUpdataConnectingStatus();

                        //ターゲットのシリアル番号を更新
                        targetUpdateSerialNumber();

                        //ターゲットを開放
                        targetClose();

                        //エラーが発生してないことを確認
                        if (instrument.getReturnValue() != cLibraryManager.NO_ERROR) {
                            this.setReportMessage(Resources.ErrorMessageOfTargetFounded, false);
                            this.setReportMessage(ErrorMessage.GetErrorString(instrument.getReturnValue()), true);
                        } else if (backup.getReturnValue() != cLibraryManager.NO_ERROR) {
                            this.setReportMessage(Resources.ErrorMessageOfBackupFounded, false);
                            this.setReportMessage(ErrorMessage.GetErrorString(backup.getReturnValue()), true);
                        }

                        //接続中停止で使用したリソースのクリアリング
                        instrumentsClearAbort();
                        //バックアップ中停止
                        targetBackupClearAbort();

                        currentState = eViewModelState.Disconnect;

                    }
                    break;
                case eViewModelState.Connecting:
                    switch (ev)
                    {
                        // 接続中止
                        case eViewModelEvent.AbortButton:
                            // The abort is only requested here; the Complete that follows is
                            // handled in the Disconnecting case.
                            instrumentsAbort();
                            currentState = eViewModelState.Disconnecting;
                            break;

                        // 接続テスト終了
                        case eViewModelEvent.Complete:
                            //中止時にメインウィンドウのクローズボタン操作がなされた場合
                            if (mainViewModel.getTerminatingFlag())
                            {
                                //ターゲットを切断
                                targetClose();

                                // The target is closed before the manager shuts down, so the link
                                // is released first.
                                App.manager.shutdown();
                                mainViewModel.callApplicationShutdown();
                                return;
                            }

                            //接続状態の更新
                            targetUpdataConnectingStatus();

                            //エラーが発生したかどうかを判定
                            if (instrument.getReturnValue() != cLibraryManager.NO_ERROR)
                            {
                                //ターゲットを切断
                                targetClose();

                                //切断とエラーメッセージを表示
                                this.setReportMessage(Resources.ErrorMessageOfTargetFounded, false);
                                this.setReportMessage(ErrorMessage.GetErrorString(instrument.getReturnValue()), true);

                                //切断状態に遷移
                                currentState = eViewModelState.Disconnect;
                            }
                            else
                            {
                                //ターゲットのシリアル番号を更新
                                targetUpdateSerialNumber();

                                //接続完了メッセージ表示
                                this.setReportMessage(Resources.ResultMessageOfConnected, false);

                                //バックアップ実行
                                targetBackup();

                                //バックアップ実行状態に遷移
                                currentState = eViewModelState.Backupping;
                            }
                            // On success the connection test leads straight into the backup, and
                            // the next Complete reports the backup result. On failure the target
                            // is closed and the page returns to Disconnect with the error shown.
                            break;
                        default:
                            break;
                    }
                    break;
                case eViewModelState.Connect:
                    switch (ev)
                    {
                        //接続解除
                        case eViewModelEvent.DisconnectButton:
                            //ターゲットを切断
                            targetClose();

                            //接続状態のクリア
                            targetCleareConnectingStatus();

                            //接続時に変更したターゲットのシリアル番号を戻す。
                            targetUpdateSerialNumber();

                            //接続解除のメッセージ表示
                            this.setReportMessage(Resources.ResultMessageOfDisonnected, false);

                            //接続解除状態に遷移
                            currentState = eViewModelState.Disconnect;

                            // Disconnecting from Connect is immediate: no abort or Complete is
                            // awaited, the status label is cleared, and targetUpdateSerialNumber
                            // re-reads the serial number unless the box is editable.
                            break;

                        //次へ
                        case eViewModelEvent.OkButton:
                            // Clears the report before leaving. The serial number is written only
                            // when the instrument accepts one; targetFinalize(true) then clears
                            // results, writes the backup file and unregisters the observers, and
                            // does not close the target.
                            this.setReportMessage("", false);

                            //シリアル番号をターゲットに設定
                            //GP-IBやUSBにてシリアル番号を設定できないターゲットはスキップする
                            if (instrument.isSettableConnectedSerialNumber())
                            {
                                this.targetSetSerialNumber();
                            }

                            //クリーンアップ
                            this.targetFinalize();

                            //次画面に遷移
                            this.mainViewModel.NextPage();
                            break;
                        default:
                            break;
                    }
                    break;
                case eViewModelState.Backupping:
                    switch (ev)
                    {
                        // バックアップ中止
                        case eViewModelEvent.AbortButton:
                            // As with the connection test, the abort is only requested; the state
                            // moves to Disconnecting to await the Complete.
                            backup.abort();
                            currentState = eViewModelState.Disconnecting;
                            break;

                        // バックアップ
                        case eViewModelEvent.Complete:
                            //中止時にメインウィンドウのクローズボタン操作がなされた場合
                            if (mainViewModel.getTerminatingFlag())
                            {
                                //ターゲットを切断
                                targetClose();

                                App.manager.shutdown();
                                mainViewModel.callApplicationShutdown(); 
                                return;
                            }

                            //エラーが発生したかどうかを判定
                            if (backup.getReturnValue() != cLibraryManager.NO_ERROR)
                            {
                                //ターゲットを切断
                                targetClose();

                                //切断とエラーメッセージを表示
                                this.setReportMessage(Resources.ErrorMessageOfBackupFounded, false);
                                this.setReportMessage(ErrorMessage.GetErrorString(backup.getReturnValue()), true);

                                //切断状態に遷移
                                currentState = eViewModelState.Disconnect;
                            }
                            else
                            {
                                //ターゲットのシリアル番号を更新
                                targetUpdateSerialNumber();

                                // Success moves to Connect, where OK and disconnect become
                                // available.
                                this.setReportMessage(Resources.ResultMessageOfConnected, false);

                                //接続状態に遷移
                                currentState = eViewModelState.Connect;
                            }
                            break;

                        default:
                            break;
                    }break;
            }
            // Applied once after every event, including events that changed nothing and steps that
            // already moved to another page.
            this.setState(currentState);
        }

        /// <summary>
        /// Assigns and notifies only on a real change, but always re-evaluates the instruction text
        /// and the control flags; an empty text keeps the previous message.
        /// </summary>
        protected void setState(eViewModelState st) {
            if (this.ViewModelState != st) {
                this.ViewModelState = st;
            }

            string str = this.getInstructionString((int)st);
            if(!(str == null || str == "")) this.setInstructionMessage(str);

            updateControlAttribute();
        }

        /// <summary>
        /// Recomputes button visibility and enabling and whether fields can be edited, from the
        /// state and, in Disconnect, also from the chosen interface. With no interface chosen,
        /// confirm, OK and editing are all off. The none entry allows typing a serial and enables
        /// OK once one exists. A real interface enables confirm and parameter editing, and the
        /// instrument decides whether the serial can be edited.
        /// </summary>
        protected void updateControlAttribute()
        {
            switch (this.ViewModelState)
            {
                case eViewModelState.Disconnect:

                    if(this.TargetInterfaceParameter == string.Empty)
                    {
                        CanConfirmExecuteFlag = false;
                        RemoteParameterFocusble = false;

                        TargetSerialNumberFocusble = false;
                        CanOkExecuteFlag = false;
                    }
                    else
                    {
                        // Example: choosing the none entry with an empty serial box gives confirm
                        // off, serial editable and OK off; typing a serial re-runs this through
                        // the TargetSerialNumber setter and turns OK on.
                        if (this.TargetInterfaceParameter == this.getValue((int)cTargetInstrument.eRemoteInterface.NONE, this.menuRemoteInterface))
                        {
                            CanConfirmExecuteFlag = false;
                            RemoteParameterFocusble = false;
                            TargetSerialNumberFocusble = true;
                            CanOkExecuteFlag = (TargetSerialNumber != "") ? true : false;
                        }
                        else
                        {
                            CanConfirmExecuteFlag = true;
                            RemoteParameterFocusble = true;
                            TargetSerialNumberFocusble = instrument.isSettableConnectedSerialNumber();
                            CanOkExecuteFlag = false;
                        }
                    }

                    VisibilityConfirmExecuteFlag = System.Windows.Visibility.Visible;
                    VisibilityDisconnectExecuteFlag = System.Windows.Visibility.Hidden;
                    VisibilityAbortExecuteFlag = System.Windows.Visibility.Hidden;
                    CanAbortExecuteFlag = false;
                    CanDisconnectExecuteFlag = false;
                    CanPrevExecuteFlag = true;
                    break;

                // While an abort completes, every button is disabled and disconnect is shown only
                // as disabled, so the page cannot issue another event.
                case eViewModelState.Disconnecting:
                    VisibilityConfirmExecuteFlag = System.Windows.Visibility.Hidden;
                    CanConfirmExecuteFlag = false;
                    VisibilityAbortExecuteFlag = System.Windows.Visibility.Hidden;
                    CanAbortExecuteFlag = false;
                    VisibilityDisconnectExecuteFlag = System.Windows.Visibility.Visible;
                    CanDisconnectExecuteFlag = false;
                    CanPrevExecuteFlag = false;
                    TargetSerialNumberFocusble = false;
                    CanOkExecuteFlag = false;
                    break;

                // During the connection test the abort button stays hidden, and the enabled
                // disconnect button serves as abort through DisconnectExecute.
                case eViewModelState.Connecting:
                    VisibilityConfirmExecuteFlag = System.Windows.Visibility.Hidden;
                    CanConfirmExecuteFlag = false;
                    VisibilityAbortExecuteFlag = System.Windows.Visibility.Hidden;
                    CanAbortExecuteFlag = false;
                    VisibilityDisconnectExecuteFlag = System.Windows.Visibility.Visible;
                    CanDisconnectExecuteFlag = true;
                    CanPrevExecuteFlag = false;
                    TargetSerialNumberFocusble = false;
                    CanOkExecuteFlag = false;
                    break;

                case eViewModelState.Connect:
                    VisibilityConfirmExecuteFlag = System.Windows.Visibility.Hidden;
                    CanConfirmExecuteFlag = false;
                    VisibilityAbortExecuteFlag = System.Windows.Visibility.Hidden;
                    CanAbortExecuteFlag = false;
                    VisibilityDisconnectExecuteFlag = System.Windows.Visibility.Visible;
                    CanDisconnectExecuteFlag = true;
                    CanPrevExecuteFlag = true;
                    TargetSerialNumberFocusble = instrument.isSettableConnectedSerialNumber();
                    CanOkExecuteFlag = true;
                    break;

                // During the backup both abort and disconnect are shown and enabled; both end in
                // AbortExecute.
                case eViewModelState.Backupping:
                    VisibilityConfirmExecuteFlag = System.Windows.Visibility.Hidden;
                    CanConfirmExecuteFlag = false;
                    VisibilityAbortExecuteFlag = System.Windows.Visibility.Visible;
                    CanAbortExecuteFlag = true;
                    VisibilityDisconnectExecuteFlag = System.Windows.Visibility.Visible;
                    CanDisconnectExecuteFlag = true;
                    CanPrevExecuteFlag = false;
                    TargetSerialNumberFocusble = false;
                    CanOkExecuteFlag = false;
                    break;
            }

            // The serial caption is shown whenever the box can be edited. It is also shown in
            // Connect and Backupping even when read-only, because there targetUpdateSerialNumber
            // has filled the box from the instrument.
            if(TargetSerialNumberFocusble)
            {
                VisibilitySerialHeaderParameterFlag = System.Windows.Visibility.Visible;
            }
            else
            {
                if(this.ViewModelState == eViewModelState.Connect ||
                    this.ViewModelState == eViewModelState.Backupping)
                {
                    VisibilitySerialHeaderParameterFlag = System.Windows.Visibility.Visible;
                }
                else
                {
                    VisibilitySerialHeaderParameterFlag = System.Windows.Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Maps the chosen interface text to its key, then sets the five captions and the panel
        /// visibilities; an unrecognized key falls to default, which hides everything like the none
        /// case.
        /// </summary>
        protected void updateControlRemoteParamter() {
            int index = this.getKey(this.TargetInterfaceParameter, menuRemoteInterface);
            switch (index)
            {
                case (int)cTargetInstrument.eRemoteInterface.NONE:
                    this.TargetRemoteInterfaceHeader0 = "";
                    this.TargetRemoteInterfaceHeader1 = "";
                    this.TargetRemoteInterfaceHeader2 = "";
                    this.TargetRemoteInterfaceHeader3 = "";
                    this.TargetRemoteInterfaceHeader4 = "";
                    this.VisibilityRemoteUsbParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteRS232ParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibTerminatorFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteEthernetParameterFlag = System.Windows.Visibility.Hidden;
                    break;
                case (int)cTargetInstrument.eRemoteInterface.RS232:
                    this.TargetRemoteInterfaceHeader0 = Properties.Resources.titleOfPortNo;
                    this.TargetRemoteInterfaceHeader1 = Properties.Resources.titleOfBaudRate;
                    this.TargetRemoteInterfaceHeader2 = Properties.Resources.titleOfFormat;
                    this.TargetRemoteInterfaceHeader3 = Properties.Resources.titleOfHandshake;
                    this.TargetRemoteInterfaceHeader4 = Properties.Resources.titleOfTerminator;
                    this.VisibilityRemoteUsbParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteRS232ParameterFlag = System.Windows.Visibility.Visible;
                    this.VisibilityRemoteGpibParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibTerminatorFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteEthernetParameterFlag = System.Windows.Visibility.Hidden;
                    break;
                case (int)cTargetInstrument.eRemoteInterface.GPIB:
                    this.TargetRemoteInterfaceHeader0 = Properties.Resources.titleOfAddress;
                    // The GP-IB terminator caption and selector appear only when
                    // instrument.isSupported() is false; otherwise only the address field is
                    // shown.
                    this.TargetRemoteInterfaceHeader1 = (instrument.isSupported()) ? "" : Properties.Resources.titleOfTerminator;
                    this.TargetRemoteInterfaceHeader2 = "";
                    this.TargetRemoteInterfaceHeader3 = "";
                    this.TargetRemoteInterfaceHeader4 = "";
                    this.VisibilityRemoteUsbParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteRS232ParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibParameterFlag = System.Windows.Visibility.Visible;
                    this.VisibilityRemoteGpibTerminatorFlag = (instrument.isSupported()) ? System.Windows.Visibility.Hidden : System.Windows.Visibility.Visible;
                    this.VisibilityRemoteEthernetParameterFlag = System.Windows.Visibility.Hidden;
                    break;
                case (int)cTargetInstrument.eRemoteInterface.USBTMC:
                    this.TargetRemoteInterfaceHeader0 = Properties.Resources.titleOfSerialNumber;
                    this.TargetRemoteInterfaceHeader1 = "";
                    this.TargetRemoteInterfaceHeader2 = "";
                    this.TargetRemoteInterfaceHeader3 = "";
                    this.TargetRemoteInterfaceHeader4 = "";
                    this.VisibilityRemoteUsbParameterFlag = System.Windows.Visibility.Visible;
                    this.VisibilityRemoteRS232ParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibTerminatorFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteEthernetParameterFlag = System.Windows.Visibility.Hidden;
                    break;
                case (int)cTargetInstrument.eRemoteInterface.VXI11:
                    this.TargetRemoteInterfaceHeader0 = Properties.Resources.titleOfIPAddress;
                    this.TargetRemoteInterfaceHeader1 = "";
                    this.TargetRemoteInterfaceHeader2 = "";
                    this.TargetRemoteInterfaceHeader3 = "";
                    this.TargetRemoteInterfaceHeader4 = "";
                    this.VisibilityRemoteUsbParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteRS232ParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibTerminatorFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteEthernetParameterFlag = System.Windows.Visibility.Visible;
                    break;
                default:
                    this.TargetRemoteInterfaceHeader0 = "";
                    this.TargetRemoteInterfaceHeader1 = "";
                    this.TargetRemoteInterfaceHeader2 = "";
                    this.TargetRemoteInterfaceHeader3 = "";
                    this.TargetRemoteInterfaceHeader4 = "";
                    this.VisibilityRemoteUsbParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteRS232ParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibParameterFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteGpibTerminatorFlag = System.Windows.Visibility.Hidden;
                    this.VisibilityRemoteEthernetParameterFlag = System.Windows.Visibility.Hidden;
                    break;
            }
        }

        /// <summary>
        /// Builds the interface texts in the instrument's order of enabled interfaces; the count is
        /// read again on each pass.
        /// </summary>
        private void initializeRemoteInterface() {
            this.RemoteInterfaceList =
                new string[instrument.getEnabledRemoteInterfaceCount()];
            for (int i = 0; i < instrument.getEnabledRemoteInterfaceCount(); i++)
                this.RemoteInterfaceList[i] = this.getValue(
                    (int)instrument.getEnabledRemoteInterface(i), this.menuRemoteInterface);
        }

        //コンボボックスクリック時処理
        public void comboBoxOfSerialInterface_DropDownOpened (object sender, EventArgs e)
        {
            // Every drop-down opening triggers a fresh USB search.
            updateSerialNumberList();
        }

        private void updateSerialNumberList ()
        {
            instrument.searchUsbInstrument();
            // The current selection is captured before the list is replaced and written back
            // afterwards, so the stored choice survives the refresh even if the search no longer
            // finds it.
            string selectedItem = this.RemoteUsbSerialNumberSelectedItem;
            ObservableCollection<string> searchResult
                = new ObservableCollection<string>();
            // The count is read once, after the search has run.
            for (int i = 0, n = instrument.getUsbSerialNumberCount(); i < n; i++)
                searchResult.Add(instrument.getUsbSerialNumber(i));

            this.RemoteUsbSerialNumberList = searchResult;
            this.RemoteUsbSerialNumberSelectedItem = selectedItem;
        }

        private void initializeRemoteGpibInterface () {
            this.initializeRemoteGpibTerminatorList();
        }

        private void initializeRemoteRs232Interface () {
            this.initializeRemoteRs232BaudrateList();
            this.initializeRemoteRs232FormatList();
            this.initializeRemoteRs232HandshakeList();
            this.initializeRemoteRs232TerminatorList();
        }

        private void initializeRemoteGpibTerminatorList()
        {
            ObservableCollection<string> termList =
                new ObservableCollection<string>();
            string previousTerminator = TargetGpibTerminator;
            for (int i = 0; i < instrument.getEnabledGpibDelimiterCount(); i++)
                termList.Add(this.getValue(
                    (int)instrument.getEnabledGpibDelimiter(i), this.menuTerminator));
            this.GpibTerminatorList = termList;
            // Keeps the stored terminator when the instrument offers it and otherwise selects the
            // first offered one. Example: if the instrument enables two delimiters and the stored
            // text is one of them, it stays; any other text becomes the first entry. An instrument
            // that offers none makes the [0] index throw ArgumentOutOfRangeException.
            if (this.GpibTerminatorList.Contains(TargetGpibTerminator))
                TargetGpibTerminator = previousTerminator;
            else
                TargetGpibTerminator = this.GpibTerminatorList[0];
        }

        /// <summary>
        /// Same keep-or-first rule as the terminator list, applied to baud rates the instrument
        /// enables.
        /// </summary>
        private void initializeRemoteRs232BaudrateList()
        {
            ObservableCollection<string> dataList =
                new ObservableCollection<string>();
            string prevData = TargetRs232Baudrate;
            for (int i = 0; i < instrument.getEnabledRS232BoudRateCount(); i++)
                dataList.Add(this.getValue((int)instrument.getEnabledRS232BoudRate(i), this.menuBaudrate));
            this.Rs232BaudrateList = dataList;
            if (this.Rs232BaudrateList.Contains(TargetRs232Baudrate))
                TargetRs232Baudrate = prevData;
            else
                TargetRs232Baudrate = this.Rs232BaudrateList[0];
        }

        /// <summary>
        /// Same keep-or-first rule, applied to serial frame formats.
        /// </summary>
        private void initializeRemoteRs232FormatList()
        {
            ObservableCollection<string> dataList =
                new ObservableCollection<string>();
            string prevData = TargetRs232Format;
            for (int i = 0; i < instrument.getEnabledRS232FormatCount(); i++)
                dataList.Add(
                    this.getValue((int)instrument.getEnabledRS232Format(i), this.menuFormat));
            this.Rs232FormatList = dataList;
            if (this.Rs232FormatList.Contains(TargetRs232Format))
                TargetRs232Format = prevData;
            else
                TargetRs232Format = this.Rs232FormatList[0];
        }

        /// <summary>
        /// Same keep-or-first rule, applied to handshake modes.
        /// </summary>
        private void initializeRemoteRs232HandshakeList()
        {
            ObservableCollection<string> dataList =
                new ObservableCollection<string>();
            string prevData = TargetRs232Handshake;
            for (int i = 0; i < instrument.getEnabledRS232HandshakingCount(); i++)
                dataList.Add(
                    this.getValue((int)instrument.getEnabledRS232Handshaking(i), this.menuHandshake));
            this.Rs232HandshakeList = dataList;
            if (this.Rs232HandshakeList.Contains(TargetRs232Handshake))
                TargetRs232Handshake = prevData;
            else
                TargetRs232Handshake = this.Rs232HandshakeList[0];
        }

        /// <summary>
        /// Same keep-or-first rule, applied to RS-232 terminators, which use the same text table as
        /// GP-IB.
        /// </summary>
        private void initializeRemoteRs232TerminatorList()
        {
            ObservableCollection<string> dataList =
                new ObservableCollection<string>();
            string prevData = TargetRs232Terminator;
            for (int i = 0; i < instrument.getEnabledRs232DelimiterCount(); i++)
                dataList.Add(this.getValue((int)instrument.getEnabledRs232Delimiter(i), this.menuTerminator));
            this.Rs232TerminatorList = dataList;
            if (this.Rs232TerminatorList.Contains(TargetRs232Terminator))
                TargetRs232Terminator = prevData;
            else
                TargetRs232Terminator = this.Rs232TerminatorList[0];
        }

        //targetInstanceの取得、観測者登録
        private void targetInitialize(){
            //ターゲットのインスタンスを取得
            instrument = App.manager.getTargetManager().getTargetInstrument();
            // Registering this object makes notify the receiver of the instrument's completions;
            // targetFinalize removes both registrations.
            instrument.setObserver(this, 0u);

            //バックアップのインスタンスを取得
            backup = App.manager.getBackupManager();
            backup.setObserver(this, 0u);
        }
        
        //校正器間の接続を解く
        private void targetFinalize(bool next = true){
            // Going forward (next true) clears calibration results and writes a backup file from
            // the one found, and leaves the connection as it is; going back (next false) only
            // closes the target. In both cases the observer registrations are removed, so later
            // notifications no longer reach changeState.
            if (next)
            {
                //ターゲットの校正結果クリア
                calibrateClearResult();
                //ターゲットのバックアップ取得
                backup.makeBackupFile(backup.findBackupFile());
            }else
            {
                //ターゲットの切断
                targetClose();
            }

            //ターゲットの観測者を解除
            instrument.clearObserver();
            backup.clearObserver();
        }

        //ターゲット情報を用いてターゲットの接続
        private void targetOpen(){
            // The interface, its parameters and, where allowed, the serial number are pushed
            // before opening; the state machine then waits in Connecting for notify.
            this.targetSetParameter();

            //ターゲットを接続（接続完了待たず復帰）
            instrument.open(true);
        }

        //ターゲットの切断
        private void targetClose(){
            // Tolerates a call before targetInitialize and closes only an opened instrument, so
            // several states can call it without tracking whether a connection exists.
            if (instrument == null) return;
            if (instrument.isOpened()) instrument.close();
        }

        //接続確認コマンド送信中断
        protected void instrumentsAbort(){
            // Requests a stop; the request is cleared only by instrumentsClearAbort after the
            // Disconnecting completion.
            instrument.abort();
        }
        //接続確認コマンド送信中断のクリア
        protected void instrumentsClearAbort(){
            instrument.clearAbort();
        }

        //ターゲットにコマンドを送信してバックアップデータを取得開始
        private void targetBackup(){
            //バックアップコマンドを取得
            backup.readBackupCommandFile();

            //全コマンドを送信
            backup.sendCommandList(true);
        }
        //バックアップ中断のクリア
        protected void targetBackupClearAbort(){
            // Clears the backup abort requested in Backupping; paired with instrumentsClearAbort
            // in the Disconnecting completion.
            backup.clearAbort();
        }
        //targetのプロパティをStepのプロパティに初期化
        private void targetInitializeProperty()
        {
            // Resets the page fields on each activation; the TargetSerialNumber setter also
            // refreshes the control state.
            RemoteUsbSerialNumberSelectedItem = "";
            ImageSourcePath = "";
            TargetSerialNumber = "";
            TargetConnected = "";
            setReportMessage("", false);
            IsFocused = false;
        }

        //targetのプロパティを更新
        private void targetUpdateProperty()
        {
            // Shows the defined model, not the connected one; the serial box is cleared before
            // targetUpdateSerialNumber so that an editable box starts empty.
            TargetModel = instrument.getDefinedModel();
            TargetSerialNumber = "";
            targetUpdateSerialNumber();
            targetUpdateImageSourcePath();
            this.IsFocused = true;
        }

        //targetのシリアル番号を更新
        protected void targetUpdateSerialNumber()
        {
            // When the box is read-only it mirrors the instrument's connected serial number. When
            // it is editable, the user's text is kept unless the instrument is unsupported, in
            // which case the box is cleared.
            if (!this.TargetSerialNumberFocusble)
            {
                TargetSerialNumber
                  = instrument.getConnectedSerialNumber();
            }
            else
            {
                if(!instrument.isSupported()) TargetSerialNumber = "";
            }
        }

        protected void targetCleareConnectingStatus() {
            TargetConnected = "";
        }

        //イメージを更新
        protected void targetUpdateImageSourcePath()
        {
            // Only a non-negative key selects an image; otherwise the current ImageSourcePath is
            // kept.
            int index = this.getKey(this.TargetInterfaceParameter, menuRemoteInterface);
            if(index >= 0) 
                ImageSourcePath = instrument.getImageFilePath((cTargetInstrument.eRemoteInterface)index);
        }

        protected void targetSetParameter()
        {
            // Pushes the interface and its parameters to the instrument: USB sends the selected
            // serial, GP-IB the terminator and address text, Ethernet its parameter text, and
            // RS-232 the port and option keys.
            int ri = getKey(this.TargetInterfaceParameter, menuRemoteInterface);
            int i_rs232PortNo = 0;
            int i_rs232Baudrate = 0;
            int i_rs232Format = 0;
            int i_rs232Handshake = 0;

            this.targetSetRemoteInterface();

            switch (ri)
            {
                case (int)cTargetInstrument.eRemoteInterface.USBTMC:
                    instrument.setRemoteParameter(RemoteUsbSerialNumberSelectedItem);
                    break;
                case (int)cTargetInstrument.eRemoteInterface.GPIB:
                    instrument.setDelimiterEoi(
                      (cTargetInstrument.eDelimiterEoi)this.getKey(TargetGpibTerminator, this.menuTerminator));
                    instrument.setRemoteParameter(TargetGpibParameter);
                    break;
                case (int)cTargetInstrument.eRemoteInterface.VXI11:
                    instrument.setRemoteParameter(TargetEthernetParameter);
                    break;
                case (int)cTargetInstrument.eRemoteInterface.RS232:
                    // RS-232 settings are applied only when the port text parses as an integer;
                    // otherwise nothing besides the interface is set. Example: port "3" with
                    // "9600bps", "8Bit,NoParity,1StopBit", the none handshake and "CR+LF" sends
                    // port 3 with keys 3, 0 and 0, and delimiter key 0.
                    if (int.TryParse(TargetRs232PortNo, out i_rs232PortNo))
                    {
                        i_rs232Baudrate = this.getKey(TargetRs232Baudrate, this.menuBaudrate);
                        i_rs232Format = this.getKey(TargetRs232Format, this.menuFormat);
                        i_rs232Handshake = this.getKey(TargetRs232Handshake, this.menuHandshake);
                        instrument.setDelimiterEoi(
                          (cTargetInstrument.eDelimiterEoi) this.getKey(TargetRs232Terminator, this.menuTerminator));
                        instrument.setRemoteParameterForRS232(i_rs232PortNo,
                          (cTargetInstrument.eRS232BoudRate) i_rs232Baudrate,
                          (cTargetInstrument.eRS232Format) i_rs232Format,
                          (cTargetInstrument.eRS232Handshaking) i_rs232Handshake);
                    }
                    break;
                case (int)cTargetInstrument.eRemoteInterface.NONE:
                    break;
            }
            // The serial number is written on every open when the instrument accepts one, not only
            // on OK.
            if (instrument.isSettableConnectedSerialNumber())
            {
                this.targetSetSerialNumber();
            }
        }

        protected void targetSetRemoteInterface()
        {
            // Sends the enum value equal to the dictionary key of the chosen text.
            instrument.setRemoteInterface(
                (cTargetInstrument.eRemoteInterface)this.getKey(this.TargetInterfaceParameter, menuRemoteInterface));
        }

        protected void targetSetSerialNumber()
        {
            instrument.setConnectedSerialNumber(TargetSerialNumber);
            return;
        }

        // ターゲットの接続状態の更新
        private void targetUpdataConnectingStatus()
        {
            eReferenceConnect referenceConnected = eReferenceConnect.Reference_Disconnect;

            // Not opened gives disconnected. An unsupported instrument is reported as matching,
            // since its model is not compared. Otherwise a different model, or a defined option
            // text not found within the connected option text, gives a mismatch. Example: defined
            // option "X" with connected options "XY" matches, because IndexOf finds it at 0.
            if (!instrument.isOpened())
            {
                referenceConnected = eReferenceConnect.Reference_Disconnect;
            }
            else if (!instrument.isSupported())
            {
                referenceConnected = eReferenceConnect.Reference_Match;
            }
            else if (instrument.getDefinedModel() != instrument.getConnectedModel() || instrument.getConnectedOption().IndexOf(instrument.getDefinedOption()) < 0) // 型式が一致しているかどうか
            {
                referenceConnected = eReferenceConnect.Reference_Mismatch;
            }
            else
            {
                referenceConnected = eReferenceConnect.Reference_Match;
            }

            TargetConnected = this.GetReferenceConnectedString(referenceConnected);
        }

        ////////////
        // 校正器の校正結果クリア
        ////////////
        private void calibrateClearResult(){
            //校正器の校正結果クリア
            App.manager.getCalibrationManager().clearResult();
        }

        /// <summary>
        /// The interface choice takes precedence over the state: with nothing chosen it asks the
        /// user to select an interface, and with the none entry it asks for a serial number,
        /// whatever the state. Otherwise the state's text is used, and a state with no entry yields
        /// an empty string, which setState ignores.
        /// </summary>
        protected override String getInstructionString(int state){

            if (this.TargetInterfaceParameter == string.Empty)
            {
                return Properties.Resources.InfomationMessageOfSelectRemoteInterface;
            }
            else if (getKey(this.TargetInterfaceParameter, this.menuRemoteInterface) == (int)cTargetInstrument.eRemoteInterface.NONE)
            {
                return Properties.Resources.InfomationMessageOfTargetEnterSerialNumber;
            }

            string ret;
            if (this.InstructionStringList.TryGetValue((eViewModelState)state, out ret))
            {
                return ret;
            }
            else
            {
                return "";
            }
        }
    }
}
