namespace LS3300CalSoft.Properties {
    using System;
    
    
    /// <summary>
    ///  厳密に型指定されたリソース クラスなどを検索するためのメソッドを含む、リソース用のクラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直してください。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        ///  通常、現在のスレッドの CurrentUICulture プロパティをオーバーライド
        ///  このクラスのすべてのリソースを検索するために、
        ///  厳密に型付けされたインスタンスのリソースを使用します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LS3300CalSoft.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///  現在のスレッドの CurrentUICulture プロパティを使用します。このプロパティは、
        ///  すべてのリソースに対する、厳密に型指定されたリソース検索
        ///  をオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///  LS3300-100B heat caliburation software のように類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ApplicationTitleString {
            get {
                return ResourceManager.GetString("ApplicationTitleString", resourceCulture);
            }
        }
        
        /// <summary>
        ///   [UUUU.UUU.UUU.UUUU] に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ApplicationVersionOptionString {
            get {
                return ResourceManager.GetString("ApplicationVersionOptionString", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap arrow_exit {
            get {
                object obj = ResourceManager.GetObject("arrow_exit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap arrow_exit_disable {
            get {
                object obj = ResourceManager.GetObject("arrow_exit_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap arrow_next {
            get {
                object obj = ResourceManager.GetObject("arrow_next", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap arrow_next_disable {
            get {
                object obj = ResourceManager.GetObject("arrow_next_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap arrow_prev {
            get {
                object obj = ResourceManager.GetObject("arrow_prev", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap arrow_prev_disable {
            get {
                object obj = ResourceManager.GetObject("arrow_prev_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  BREAK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfAbort {
            get {
                return ResourceManager.GetString("buttonOfAbort", resourceCulture);
            }
        }
        
        /// <summary>
        ///  CALIBRATE に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfCalibrate {
            get {
                return ResourceManager.GetString("buttonOfCalibrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Cancel に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfCancel {
            get {
                return ResourceManager.GetString("buttonOfCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Connection に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfConnection {
            get {
                return ResourceManager.GetString("buttonOfConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///  CONTINUOUS に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfContinuous {
            get {
                return ResourceManager.GetString("buttonOfContinuous", resourceCulture);
            }
        }
        
        /// <summary>
        ///  DISCONNECT に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfDisconnect {
            get {
                return ResourceManager.GetString("buttonOfDisconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///  FINISH に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfFINISH {
            get {
                return ResourceManager.GetString("buttonOfFINISH", resourceCulture);
            }
        }
        
        /// <summary>
        ///  LOOP に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfLoop {
            get {
                return ResourceManager.GetString("buttonOfLoop", resourceCulture);
            }
        }
        
        /// <summary>
        ///  NEXT に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfNEXT {
            get {
                return ResourceManager.GetString("buttonOfNEXT", resourceCulture);
            }
        }
        
        /// <summary>
        ///  NO に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfNo {
            get {
                return ResourceManager.GetString("buttonOfNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///  OK に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfOK {
            get {
                return ResourceManager.GetString("buttonOfOK", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Output On に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfOutputOn {
            get {
                return ResourceManager.GetString("buttonOfOutputOn", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Prev に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfPrev {
            get {
                return ResourceManager.GetString("buttonOfPrev", resourceCulture);
            }
        }
        
        /// <summary>
        ///  REDO に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfRedo {
            get {
                return ResourceManager.GetString("buttonOfRedo", resourceCulture);
            }
        }
        
        /// <summary>
        ///  SAVE に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfSave {
            get {
                return ResourceManager.GetString("buttonOfSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///  YES に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string buttonOfYes {
            get {
                return ResourceManager.GetString("buttonOfYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap calibration {
            get {
                object obj = ResourceManager.GetObject("calibration", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap cancel {
            get {
                object obj = ResourceManager.GetObject("cancel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap cancel_disable {
            get {
                object obj = ResourceManager.GetObject("cancel_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap connect {
            get {
                object obj = ResourceManager.GetObject("connect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap connect_disable {
            get {
                object obj = ResourceManager.GetObject("connect_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  None に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string contentsOfNone {
            get {
                return ResourceManager.GetString("contentsOfNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器の計測値が前回採取した計測値と異なっています。
        ///ターゲット器と標準器の配線が正しいか再度ご確認ください。
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string dialogMessageOfAnotherTarget {
            get {
                return ResourceManager.GetString("dialogMessageOfAnotherTarget", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正結果採取の時間に満たずに補正完了ボタンが押されています。
        ///現状で校正を続行しますか。
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string dialogMessageOfNotEnoughResult {
            get {
                return ResourceManager.GetString("dialogMessageOfNotEnoughResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///  このソフトウェアを終了しますか。
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string dialogMessageOfQuitConfirmer {
            get {
                return ResourceManager.GetString("dialogMessageOfQuitConfirmer", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正結果を採用すると元の値へ戻せなくなりますが採用しますか？
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string dialogMessageOfReleaseResult {
            get {
                return ResourceManager.GetString("dialogMessageOfReleaseResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///  同じ製品シリーズの標準器と接続しターゲット器がコマンド形式で標準器の製品型名、IPアドレス（Ethernet接続の場合）、シリアル番号を正しく含んでいる場合に自動で標準器を認識します。
        ///  
        ///  ツールバーの「接続」ボタンをクリックしてください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string dialogMessageOfSingleInstanceApp {
            get {
                return ResourceManager.GetString("dialogMessageOfSingleInstanceApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///  指定されたファイル名が保存可能ではありません。
        ///  
        ///  以下の理由の可能性があります。
        ///  アクセス権限のないフォルダーを指定されている。
        ///  無効なファイル名
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string dialogMessageOfUnavaliableFileName1 {
            get {
                return ResourceManager.GetString("dialogMessageOfUnavaliableFileName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///  指定されたファイル名が保存可能ではありません。
        ///  
        ///  以下の理由の可能性があります。
        ///  アクセス権限のないフォルダーを指定されている。
        /// に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string dialogMessageOfUnavaliableFileName2 {
            get {
                return ResourceManager.GetString("dialogMessageOfUnavaliableFileName2", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap disconnect {
            get {
                object obj = ResourceManager.GetObject("disconnect", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap disconnect_disable {
            get {
                object obj = ResourceManager.GetObject("disconnect_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap dropdown {
            get {
                object obj = ResourceManager.GetObject("dropdown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  中止：お使いの環境で制御対象ソフトウェアは安全に処理を中止されました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfAbortProcessing {
            get {
                return ResourceManager.GetString("ErrorMessageOfAbortProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///  対象ファイルはすでにオープンされています。は に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfAlredyOpend {
            get {
                return ResourceManager.GetString("ErrorMessageOfAlredyOpend", resourceCulture);
            }
        }
        
        /// <summary>
        ///  このファイルは補正データが存在しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfBackupFounded {
            get {
                return ResourceManager.GetString("ErrorMessageOfBackupFounded", resourceCulture);
            }
        }
        
        /// <summary>
        ///  補正データ：校正データが存在していません。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfCalibrationFounded {
            get {
                return ResourceManager.GetString("ErrorMessageOfCalibrationFounded", resourceCulture);
            }
        }
        
        /// <summary>
        ///  開く：再生したファイルは実行不可能です。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfCantOpen {
            get {
                return ResourceManager.GetString("ErrorMessageOfCantOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///  解析：内部コマンドコードに存在しない文字列を含む。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfCommandError {
            get {
                return ResourceManager.GetString("ErrorMessageOfCommandError", resourceCulture);
            }
        }
        
        /// <summary>
        ///  通信：通信エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfComunicationError {
            get {
                return ResourceManager.GetString("ErrorMessageOfComunicationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///  装置：ターゲット器の過電流を検知しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfCurrentTripped {
            get {
                return ResourceManager.GetString("ErrorMessageOfCurrentTripped", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ファイル：ファイル書式の異常を検出しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfFileError {
            get {
                return ResourceManager.GetString("ErrorMessageOfFileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ガ：補正ソフト演算部に異常を検出しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfInternalError {
            get {
                return ResourceManager.GetString("ErrorMessageOfInternalError", resourceCulture);
            }
        }
        
        /// <summary>
        ///  問題なし に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNoError {
            get {
                return ResourceManager.GetString("ErrorMessageOfNoError", resourceCulture);
            }
        }
        
        /// <summary>
        ///  文字数：ファイルの文字数に不足がある。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNotEnough {
            get {
                return ResourceManager.GetString("ErrorMessageOfNotEnough", resourceCulture);
            }
        }
        
        /// <summary>
        ///  対象ファイルが見つからない。 (File not found.) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNotFound {
            get {
                return ResourceManager.GetString("ErrorMessageOfNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///  機種名：ターゲット器の機種不一致 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNotMatchedInstrument {
            get {
                return ResourceManager.GetString("ErrorMessageOfNotMatchedInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///  機能不対応：保存しようとしたファイルの作成に必要な項目が不足している。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNotMatchedOption {
            get {
                return ResourceManager.GetString("ErrorMessageOfNotMatchedOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///  対象ファイルはオープンされていない。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNotOpend {
            get {
                return ResourceManager.GetString("ErrorMessageOfNotOpend", resourceCulture);
            }
        }
        
        /// <summary>
        ///  書式：ファイルは指定の正規表現書式が合致しない。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNotRegex {
            get {
                return ResourceManager.GetString("ErrorMessageOfNotRegex", resourceCulture);
            }
        }
        
        /// <summary>
        ///  未サポート に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfNotSupported {
            get {
                return ResourceManager.GetString("ErrorMessageOfNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///  このファイルは標準器データが存在しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfReferenceFounded {
            get {
                return ResourceManager.GetString("ErrorMessageOfReferenceFounded", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ファイル：復数のバックアップが存在しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfRestoreFounded {
            get {
                return ResourceManager.GetString("ErrorMessageOfRestoreFounded", resourceCulture);
            }
        }
        
        /// <summary>
        ///  構造：ファイルの必ずあるレベルが存在しない。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfStructureError {
            get {
                return ResourceManager.GetString("ErrorMessageOfStructureError", resourceCulture);
            }
        }
        
        /// <summary>
        ///  このファイルはターゲットデータが存在しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfTargetFounded {
            get {
                return ResourceManager.GetString("ErrorMessageOfTargetFounded", resourceCulture);
            }
        }
        
        /// <summary>
        ///  タイムアウト：指定された制御対象ソフトウェアの実行終了を待っている時間を超えた。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfTimeout {
            get {
                return ResourceManager.GetString("ErrorMessageOfTimeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///  エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfTitle {
            get {
                return ResourceManager.GetString("ErrorMessageOfTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///  TMCTL.exe / .dll の実行エラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfTmctlError {
            get {
                return ResourceManager.GetString("ErrorMessageOfTmctlError", resourceCulture);
            }
        }
        
        /// <summary>
        ///  装置：ターゲット器の過電圧を検知しました。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ErrorMessageOfVoltageTripped {
            get {
                return ResourceManager.GetString("ErrorMessageOfVoltageTripped", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap exec {
            get {
                object obj = ResourceManager.GetObject("exec", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap exec_disable {
            get {
                object obj = ResourceManager.GetObject("exec_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  内容：一つ以上のPoint/フレームに記載する列数が足りない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfColumnMissing {
            get {
                return ResourceManager.GetString("FileMessageOfColumnMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///  フォーマット：必ずのMeasurement Point の記載が足りない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfHeaderMissing {
            get {
                return ResourceManager.GetString("FileMessageOfHeaderMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///  内容：存在しない機能項目に不正なパラメータを検出し、他は不備が無い に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfIllegalParameter {
            get {
                return ResourceManager.GetString("FileMessageOfIllegalParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///  内容：存在しないパラメータで記載する列数が足りない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfInvalidColumn {
            get {
                return ResourceManager.GetString("FileMessageOfInvalidColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///  定義：正しくはMeasurement Point の定義ではない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfInvalidHeader {
            get {
                return ResourceManager.GetString("FileMessageOfInvalidHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///  内容：存在しないパラメータが含まれている に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfInvalidParameter {
            get {
                return ResourceManager.GetString("FileMessageOfInvalidParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///  値：あり得ない値が記載された に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfOutOfRange {
            get {
                return ResourceManager.GetString("FileMessageOfOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///  内容：機能項目に不正なパラメータのの組み合わせは検出され、他は不備が無い に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfSettingConflict {
            get {
                return ResourceManager.GetString("FileMessageOfSettingConflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///  定義：定義されていないオプションに関するパラメータを検出し、他は不備が無い に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string FileMessageOfUndefinedOption {
            get {
                return ResourceManager.GetString("FileMessageOfUndefinedOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap home {
            get {
                object obj = ResourceManager.GetObject("home", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  バックアップファイルを作成しています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfBackup {
            get {
                return ResourceManager.GetString("InfomationMessageOfBackup", resourceCulture);
            }
        }
        
        /// <summary>
        ///  装置設定されています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfCalibrating {
            get {
                return ResourceManager.GetString("InfomationMessageOfCalibrating", resourceCulture);
            }
        }
        
        /// <summary>
        ///  本当によろしいですか に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfConfirm {
            get {
                return ResourceManager.GetString("InfomationMessageOfConfirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///  接続の確立をしています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfConnecting {
            get {
                return ResourceManager.GetString("InfomationMessageOfConnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///  切断処理中 .. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfDisconnecting {
            get {
                return ResourceManager.GetString("InfomationMessageOfDisconnecting", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器との接続を切断しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfDisconnection {
            get {
                return ResourceManager.GetString("InfomationMessageOfDisconnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///  各種計測目標値を確認しターゲット器に合わせた値を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfEnterValues {
            get {
                return ResourceManager.GetString("InfomationMessageOfEnterValues", resourceCulture);
            }
        }
        
        /// <summary>
        ///  項目を選択し、Executeボタンをクリックしてください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfExecuteOrNext {
            get {
                return ResourceManager.GetString("InfomationMessageOfExecuteOrNext", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Nextボタンをクリックしてください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfNextBotton {
            get {
                return ResourceManager.GetString("InfomationMessageOfNextBotton", resourceCulture);
            }
        }
        
        /// <summary>
        ///  OKボタンをクリックしてください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfOKBotton {
            get {
                return ResourceManager.GetString("InfomationMessageOfOKBotton", resourceCulture);
            }
        }
        
        /// <summary>
        ///  OutputOnボタンをクリックしてください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfOutputOnBotton {
            get {
                return ResourceManager.GetString("InfomationMessageOfOutputOnBotton", resourceCulture);
            }
        }
        
        /// <summary>
        ///  しばらくおまちください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfPleaseWait {
            get {
                return ResourceManager.GetString("InfomationMessageOfPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///  バックアップファイルから校正データを復元しています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfRestore {
            get {
                return ResourceManager.GetString("InfomationMessageOfRestore", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正する標準器を選択してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfSelectPattern {
            get {
                return ResourceManager.GetString("InfomationMessageOfSelectPattern", resourceCulture);
            }
        }
        
        /// <summary>
        ///  リモートインターフェースを選択してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfSelectRemoteInterface {
            get {
                return ResourceManager.GetString("InfomationMessageOfSelectRemoteInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器のシリアル番号を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfSelectSerialNumber {
            get {
                return ResourceManager.GetString("InfomationMessageOfSelectSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Set inputoffset to zero. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfStandbyGuide {
            get {
                return ResourceManager.GetString("InfomationMessageOfStandbyGuide", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正項目を設定してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfTargetConfig {
            get {
                return ResourceManager.GetString("InfomationMessageOfTargetConfig", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器がリモート出力OFFに設定されています に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfTargetDisconnection {
            get {
                return ResourceManager.GetString("InfomationMessageOfTargetDisconnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器のシリアル番号を入力してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfTargetEnterSerialNumber {
            get {
                return ResourceManager.GetString("InfomationMessageOfTargetEnterSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器の設定値を入力して、計測器の出力を入力してください。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfTargetSetParameter {
            get {
                return ResourceManager.GetString("InfomationMessageOfTargetSetParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器のUSB-B端子と標準器のUSB-A端子を接続し 
        ///ターゲット器の背面⑭USB種別を USBTMCに変更してください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string InfomationMessageOfWiring {
            get {
                return ResourceManager.GetString("InfomationMessageOfWiring", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap information {
            get {
                object obj = ResourceManager.GetObject("information", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  Display に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfDisplay {
            get {
                return ResourceManager.GetString("MenuItemOfDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Edit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfEdit {
            get {
                return ResourceManager.GetString("MenuItemOfEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///  E̲xit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfend {
            get {
                return ResourceManager.GetString("MenuItemOfend", resourceCulture);
            }
        }
        
        /// <summary>
        ///  File に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfFile {
            get {
                return ResourceManager.GetString("MenuItemOfFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Help に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfHelp {
            get {
                return ResourceManager.GetString("MenuItemOfHelp", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Option に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfOption {
            get {
                return ResourceManager.GetString("MenuItemOfOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Update に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfUpdate {
            get {
                return ResourceManager.GetString("MenuItemOfUpdate", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Version に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string MenuItemOfVersion {
            get {
                return ResourceManager.GetString("MenuItemOfVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap option {
            get {
                object obj = ResourceManager.GetObject("option", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap progress1 {
            get {
                object obj = ResourceManager.GetObject("progress1", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap progress2 {
            get {
                object obj = ResourceManager.GetObject("progress2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap progress3 {
            get {
                object obj = ResourceManager.GetObject("progress3", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap progress4 {
            get {
                object obj = ResourceManager.GetObject("progress4", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap progress5 {
            get {
                object obj = ResourceManager.GetObject("progress5", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  選択された標準器には未実装となる範囲が存在しています。 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfCalibrationCheck {
            get {
                return ResourceManager.GetString("ResultMessageOfCalibrationCheck", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正に失敗しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfCalibrationFail {
            get {
                return ResourceManager.GetString("ResultMessageOfCalibrationFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正が終了しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfCalibrationFinished {
            get {
                return ResourceManager.GetString("ResultMessageOfCalibrationFinished", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正が中止されました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfCalibrationPaused {
            get {
                return ResourceManager.GetString("ResultMessageOfCalibrationPaused", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正の処理は終了しましたが、一部の項目にて校正がされませんでした に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfCalibrationWarning {
            get {
                return ResourceManager.GetString("ResultMessageOfCalibrationWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器が接続されました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfConnected {
            get {
                return ResourceManager.GetString("ResultMessageOfConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器が切断されました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfDisonnected {
            get {
                return ResourceManager.GetString("ResultMessageOfDisonnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正する標準器が選択されました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfPatternSelected {
            get {
                return ResourceManager.GetString("ResultMessageOfPatternSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///  エラーログを読み込み中です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfReadErrorLog {
            get {
                return ResourceManager.GetString("ResultMessageOfReadErrorLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器が安定しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfReferenceStabilized {
            get {
                return ResourceManager.GetString("ResultMessageOfReferenceStabilized", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器のレンジ安定中です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfReferenceStabilizing {
            get {
                return ResourceManager.GetString("ResultMessageOfReferenceStabilizing", resourceCulture);
            }
        }
        
        /// <summary>
        ///  Save is Finished. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfSaved {
            get {
                return ResourceManager.GetString("ResultMessageOfSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器が安定しました に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfTargetMeasured {
            get {
                return ResourceManager.GetString("ResultMessageOfTargetMeasured", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器のレンジ安定中です に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string ResultMessageOfTargetMeasuring {
            get {
                return ResourceManager.GetString("ResultMessageOfTargetMeasuring", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap save {
            get {
                object obj = ResourceManager.GetObject("save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap save_disable {
            get {
                object obj = ResourceManager.GetObject("save_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap stop {
            get {
                object obj = ResourceManager.GetObject("stop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap stop_disable {
            get {
                object obj = ResourceManager.GetObject("stop_disable", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///  有効電力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfActivePower {
            get {
                return ResourceManager.GetString("titleOfActivePower", resourceCulture);
            }
        }
        
        /// <summary>
        ///  アドレス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfAddress {
            get {
                return ResourceManager.GetString("titleOfAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///  皮相電力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfApparentPower {
            get {
                return ResourceManager.GetString("titleOfApparentPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ボーレート に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfBaudRate {
            get {
                return ResourceManager.GetString("titleOfBaudRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCalExecuteItem {
            get {
                return ResourceManager.GetString("titleOfCalExecuteItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///  読出 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCalibrateContent {
            get {
                return ResourceManager.GetString("titleOfCalibrateContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正No に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCalibrateNumber {
            get {
                return ResourceManager.GetString("titleOfCalibrateNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///  読出 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCalViewItem {
            get {
                return ResourceManager.GetString("titleOfCalViewItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///  次回の起動時からは設定内容の表示確認を行わない に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCheckDontShow {
            get {
                return ResourceManager.GetString("titleOfCheckDontShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器の計測値が安定するまで補正完了ボタンを押さず20秒以上お待ちください に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCheckStop {
            get {
                return ResourceManager.GetString("titleOfCheckStop", resourceCulture);
            }
        }
        
        /// <summary>
        ///  備考 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfComment {
            get {
                return ResourceManager.GetString("titleOfComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///  内容 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfContents {
            get {
                return ResourceManager.GetString("titleOfContents", resourceCulture);
            }
        }
        
        /// <summary>
        ///  著作権 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCopyright {
            get {
                return ResourceManager.GetString("titleOfCopyright", resourceCulture);
            }
        }
        
        /// <summary>
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCurrent {
            get {
                return ResourceManager.GetString("titleOfCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///  電流レンジ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfCurrentRange {
            get {
                return ResourceManager.GetString("titleOfCurrentRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///  小数点 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfDecimalpoint {
            get {
                return ResourceManager.GetString("titleOfDecimalpoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///  表示 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfDisplay {
            get {
                return ResourceManager.GetString("titleOfDisplay", resourceCulture);
            }
        }
        
        /// <summary>
        ///  元 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfElement {
            get {
                return ResourceManager.GetString("titleOfElement", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器比(%) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfErrorValue {
            get {
                return ResourceManager.GetString("titleOfErrorValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ファイル に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfFile {
            get {
                return ResourceManager.GetString("titleOfFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ファイル名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfFileName {
            get {
                return ResourceManager.GetString("titleOfFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ファイル名確認 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfFileNameCheckDialog {
            get {
                return ResourceManager.GetString("titleOfFileNameCheckDialog", resourceCulture);
            }
        }
        
        /// <summary>
        ///  フォントサイズ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfFontSize {
            get {
                return ResourceManager.GetString("titleOfFontSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfFormat {
            get {
                return ResourceManager.GetString("titleOfFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ファンクション に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfFunction {
            get {
                return ResourceManager.GetString("titleOfFunction", resourceCulture);
            }
        }
        
        /// <summary>
        ///  出力設定平均値 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfGeneratedValue {
            get {
                return ResourceManager.GetString("titleOfGeneratedValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///  出力比(%) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfGeneratedValueRate {
            get {
                return ResourceManager.GetString("titleOfGeneratedValueRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ハンドシェーク に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfHandshake {
            get {
                return ResourceManager.GetString("titleOfHandshake", resourceCulture);
            }
        }
        
        /// <summary>
        ///  IPアドレス に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfIPAddress {
            get {
                return ResourceManager.GetString("titleOfIPAddress", resourceCulture);
            }
        }
        
        /// <summary>
        ///  判定 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfjudge {
            get {
                return ResourceManager.GetString("titleOfjudge", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfMatched {
            get {
                return ResourceManager.GetString("titleOfMatched", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正目標(平均） に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfMeasuredValue {
            get {
                return ResourceManager.GetString("titleOfMeasuredValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正項目 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfMeasurementItem {
            get {
                return ResourceManager.GetString("titleOfMeasurementItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///  積算配線方法 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfMeasurementMethod {
            get {
                return ResourceManager.GetString("titleOfMeasurementMethod", resourceCulture);
            }
        }
        
        /// <summary>
        ///  不足 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfMissing {
            get {
                return ResourceManager.GetString("titleOfMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///  型名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfModel {
            get {
                return ResourceManager.GetString("titleOfModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///  位相差 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfPhaseDifference {
            get {
                return ResourceManager.GetString("titleOfPhaseDifference", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ポート番号 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfPortNo {
            get {
                return ResourceManager.GetString("titleOfPortNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///  製品名 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfProductname {
            get {
                return ResourceManager.GetString("titleOfProductname", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正結果の保存 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfProgressCalibrateEnd {
            get {
                return ResourceManager.GetString("titleOfProgressCalibrateEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器計測 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfProgressCalibrateExecute {
            get {
                return ResourceManager.GetString("titleOfProgressCalibrateExecute", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正器選択 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfProgressPatternSelect {
            get {
                return ResourceManager.GetString("titleOfProgressPatternSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器セットアップ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfProgressReferenceSelect {
            get {
                return ResourceManager.GetString("titleOfProgressReferenceSelect", resourceCulture);
            }
        }
        
        /// <summary>
        ///  本体接続 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfProgressTargetConnect {
            get {
                return ResourceManager.GetString("titleOfProgressTargetConnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///  本体切断 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfProgressTargetDisconnect {
            get {
                return ResourceManager.GetString("titleOfProgressTargetDisconnect", resourceCulture);
            }
        }
        
        /// <summary>
        ///  無効電力 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfReactivePower {
            get {
                return ResourceManager.GetString("titleOfReactivePower", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfReferenceInstrument {
            get {
                return ResourceManager.GetString("titleOfReferenceInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///  リモート に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfRemote {
            get {
                return ResourceManager.GetString("titleOfRemote", resourceCulture);
            }
        }
        
        /// <summary>
        ///  リモートｲﾝﾀ゙ｰﾌ゚ｪー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfRemoteInterface {
            get {
                return ResourceManager.GetString("titleOfRemoteInterface", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正データのロード に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfRibbonAppMenuOption {
            get {
                return ResourceManager.GetString("titleOfRibbonAppMenuOption", resourceCulture);
            }
        }
        
        /// <summary>
        ///  センサ比 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfSensorRatio {
            get {
                return ResourceManager.GetString("titleOfSensorRatio", resourceCulture);
            }
        }
        
        /// <summary>
        ///  バージョン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfSerialNumber {
            get {
                return ResourceManager.GetString("titleOfSerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///  規格 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfSpec {
            get {
                return ResourceManager.GetString("titleOfSpec", resourceCulture);
            }
        }
        
        /// <summary>
        ///  状態 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfStatus {
            get {
                return ResourceManager.GetString("titleOfStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターゲット器 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfTargetInstrument {
            get {
                return ResourceManager.GetString("titleOfTargetInstrument", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ターミネータ に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfTerminator {
            get {
                return ResourceManager.GetString("titleOfTerminator", resourceCulture);
            }
        }
        
        /// <summary>
        ///  判定基準値 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfThreshold {
            get {
                return ResourceManager.GetString("titleOfThreshold", resourceCulture);
            }
        }
        
        /// <summary>
        ///  標準器ターゲット許容差(±%) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfTolerance {
            get {
                return ResourceManager.GetString("titleOfTolerance", resourceCulture);
            }
        }
        
        /// <summary>
        ///  誤差許容差(%) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfToleranceRate {
            get {
                return ResourceManager.GetString("titleOfToleranceRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///  ファイル名指定不可能 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfUnavaliableFileNameConfirmation {
            get {
                return ResourceManager.GetString("titleOfUnavaliableFileNameConfirmation", resourceCulture);
            }
        }
        
        /// <summary>
        ///  単位 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfUnit {
            get {
                return ResourceManager.GetString("titleOfUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正目標 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfUnit1 {
            get {
                return ResourceManager.GetString("titleOfUnit1", resourceCulture);
            }
        }
        
        /// <summary>
        ///  保存値 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfUnit2 {
            get {
                return ResourceManager.GetString("titleOfUnit2", resourceCulture);
            }
        }
        
        /// <summary>
        ///  校正目標(オフセット) に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfUnit3 {
            get {
                return ResourceManager.GetString("titleOfUnit3", resourceCulture);
            }
        }
        
        /// <summary>
        ///  不一致 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfUnmatch {
            get {
                return ResourceManager.GetString("titleOfUnmatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///  バージョン に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfVersion {
            get {
                return ResourceManager.GetString("titleOfVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///  バージョン情報 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfVersionInfomation {
            get {
                return ResourceManager.GetString("titleOfVersionInfomation", resourceCulture);
            }
        }
        
        /// <summary>
        ///  表示項目 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfViewItem {
            get {
                return ResourceManager.GetString("titleOfViewItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfVoltage {
            get {
                return ResourceManager.GetString("titleOfVoltage", resourceCulture);
            }
        }
        
        /// <summary>
        ///  出力範囲 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfVoltageorCurrent {
            get {
                return ResourceManager.GetString("titleOfVoltageorCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///  出力範囲 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfVoltageRange {
            get {
                return ResourceManager.GetString("titleOfVoltageRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///  結線 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string titleOfWiring {
            get {
                return ResourceManager.GetString("titleOfWiring", resourceCulture);
            }
        }
        
        /// <summary>
        ///  System.Drawing.Bitmap 型のローカライズされたリソースを検索します。
        /// </summary>
        public static System.Drawing.Bitmap update {
            get {
                object obj = ResourceManager.GetObject("update", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
