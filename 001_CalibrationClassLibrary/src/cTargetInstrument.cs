/*
 * Provides an abstract base for bench instruments that adds, on top of cInstrumentSub, the
 * connection options each instrument offers, its defined and connected identity strings, rating
 * checks and connection image paths. Derived instruments override the virtual tables and checks;
 * the defaults here accept every value and return NO_ERROR. Opening can run on a thread-pool
 * task that stores its result in returnValue and then notifies the observer from setObserver, so
 * the observer must be set before a background open and getReturnValue read only after the
 * COMPLETE notice. Image paths join a directory shared by all instances with a per-class file
 * name.
 */
using System;
using System.Collections.Generic;

using System.Threading.Tasks;
using System.IO;

namespace CalibrationClassLibrary
{

/// <summary>
/// このクラスは、現場で使用するインストゥルメントである電力計やデジタルマルチメータなどを
/// 抽象化したクラスとなる。
/// </summary>
public abstract class cTargetInstrument : cInstrumentSub, iLibrarySubject
{
    // 入力レンジ設定が実効値入力の場合の定格値に対する上限許容誤差値です。
    // 1% = 0.01
    // +-1%を超えないように設定するための判定値となります。
    private const double ALLOWABLE_RANGE_ERROR = 0.01;
    // クレストファクタのデフォルト値です。
    protected const int DEFAULT_CREST_FACTOR_VALUE  =  3;
    // サンプリングレートのデフォルト値です。
    private const string DEFAULT_SAMPLING_RATE = "0.25";
    // サンプリング回数のデフォルト値です。
    private const int DEFAULT_SAMPLING_COUNT = 2;
    // 文字列の区切り文字です。
    private const char STRING_SPLITTER = ',';
    // 接続した機種が一致しない場合の戻り値です。
    internal const int NOT_MATCHED_INSTRUMENT = -35;
    // 接続した機種のオプションが一致しない場合の戻り値です。
    internal const int NOT_MATCHED_OPTION = -36;

    /// <summary>
    /// 外部から値を設定可能にするかどうかのフラグとなります。
    /// DLLで設定した場合は true が、ユーザ側で自由に設定できるようにする場合は
    /// falseが設定されています。
    /// </summary>
    private bool settableScalingConstant;

    /// <summary>
    /// ユーザにより定められたシリアル番号の利用を許可するかの有効フラグです。
    /// </summary>
    private bool settableConnectedSerialNumber;

    /// <summary>
    /// 監視用のオブザーバです。初期化時にはヌル値となります。
    /// </summary>
    private iLibraryObserver instrumentObserver = null;
    /// <summary>
    /// ユーザ設定の通知番号です。
    /// </summary>
    private uint userNumber;


    /// <summary>
    /// 非同期受信された戻り値
    /// </summary>
    private int returnValue;

#region "対象器定義事項リソース"

    /// <summary>
    /// getEnabledRemoteInterface indexes this array directly, so callers must loop from 0 to
    /// getEnabledRemoteInterfaceCount() - 1 (0 to 4 here); any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    private readonly cInstrument.eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE =
    {
        cInstrument.eRemoteInterface.NONE, cInstrument.eRemoteInterface.USBTMC, cInstrument.eRemoteInterface.GPIB,
        cInstrument.eRemoteInterface.VXI11, cInstrument.eRemoteInterface.RS232
    };

    /// <summary>
    /// Eight entries, so valid indexes for getEnabledRS232BoudRate run from 0 to 7; the same
    /// count-then-index pattern holds for every table below.
    /// </summary>
    private readonly eRS232BoudRate[] ENABLED_RS232_BOUD_RATE_TABLE =
    {
        eRS232BoudRate.___1200BPS, eRS232BoudRate.___2400BPS, eRS232BoudRate.___4800BPS, eRS232BoudRate.___9600BPS,
        eRS232BoudRate.__19200BPS, eRS232BoudRate.__38400BPS, eRS232BoudRate.__57600BPS, eRS232BoudRate._115200BPS
    };

    /// <summary>
    /// Each value joins a line terminator and the GPIB EOI flag in one choice; setDelimiterEoi
    /// splits it back apart with the two dictionaries below.
    /// </summary>
    public enum eDelimiterEoi
    {
        CRLF,
        CR_EOI,
        CR,
        LF_EOI,
        LF,
        EOI,

    }

    /// <summary>
    /// Terminator half of each choice: CR_EOI and CR both map to CR and differ only in
    /// EOI_CONVERTER, while EOI alone maps to NONE. A new eDelimiterEoi member needs an entry here
    /// and in EOI_CONVERTER, or setDelimiterEoi throws KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<eDelimiterEoi, cInstrument.eDelimiter> DELIMITER_CONVERTER = new Dictionary<eDelimiterEoi, cInstrument.eDelimiter>()
    {
        { eDelimiterEoi.CRLF, cInstrument.eDelimiter.CRLF }, { eDelimiterEoi.CR_EOI, cInstrument.eDelimiter.CR }, { eDelimiterEoi.CR, cInstrument.eDelimiter.CR },
        { eDelimiterEoi.LF_EOI, cInstrument.eDelimiter.LF }, { eDelimiterEoi.LF, cInstrument.eDelimiter.LF }, { eDelimiterEoi.EOI, cInstrument.eDelimiter.NONE }
    };
    /// <summary>
    /// EOI half of each choice, for example LF_EOI gives true and LF gives false, so both reach the
    /// base with terminator LF.
    /// </summary>
    private readonly Dictionary<eDelimiterEoi, bool> EOI_CONVERTER = new Dictionary<eDelimiterEoi, bool>()
    {
        { eDelimiterEoi.CRLF, false }, { eDelimiterEoi.CR_EOI, true }, { eDelimiterEoi.CR, false }, { eDelimiterEoi.LF_EOI, true },
        { eDelimiterEoi.LF, false }, { eDelimiterEoi.EOI, true }
    };

    /// <summary>
    /// GPIB choices leave out CRLF; all five EOI-bearing or single-character options are offered.
    /// </summary>
    private readonly eDelimiterEoi[] ENABLED_GPIB_DELIMITER_EOI =
    {
        eDelimiterEoi.CR_EOI, eDelimiterEoi.CR, eDelimiterEoi.LF_EOI, eDelimiterEoi.LF,  eDelimiterEoi.EOI,
    };

    /// <summary>
    /// Six framing choices offered over RS232, returned by getEnabledRS232Format in this order.
    /// </summary>
    private readonly eRS232Format[] ENABLED_RS232_FORMAT_TABLE =
    {
        eRS232Format._8BIT___NO_PARITY_1______STOP_BIT, eRS232Format._7BIT_EVEN_PARITY_1______STOP_BIT, eRS232Format._7BIT__ODD_PARITY_1______STOP_BIT, eRS232Format._8BIT__ODD_PARITY_1______STOP_BIT,
        eRS232Format._7BIT___NO_PARITY_1_HALF_STOP_BIT, eRS232Format._8BIT___NO_PARITY_2______STOP_BIT
    };

    /// <summary>
    /// getEnabledRS232Handshaking and its count are not virtual, so every derived instrument offers
    /// exactly these three handshaking modes.
    /// </summary>
    private readonly eRS232Handshaking[] ENABLED_RS232_HANDSHAKING_TABLE =
    {
        eRS232Handshaking.NONE, eRS232Handshaking.XON_XOFF, eRS232Handshaking.CTS_RTS
    };

    /// <summary>
    /// RS232 choices contain only plain terminators, none of the EOI variants, plus CRLF which GPIB
    /// does not offer.
    /// </summary>
    private readonly eDelimiterEoi[] ENABLED_RS232_DELIMITER_EOI =
    {
        eDelimiterEoi.CRLF, eDelimiterEoi.CR, eDelimiterEoi.LF,
    };


    /// <summary>
    /// Wiring modes taken by selectWiring; each name pairs with a text in WIRING_CONVERTER, but for
    /// NONE, which leaves the wiring as it is and is never looked up.
    /// </summary>
    internal enum eWiringType
    {
        // 単相2線
        P1W2,
        // 単相3線
        P1W3,
        // 三相3線
        P3W3,
        // 三相4線
        P3W4,
        // 結線を変更しない
        NONE,
    }
    /// <summary>
    /// Maps every wiring mode to a text equal to its member name; a mode added to eWiringType
    /// without an entry here makes a lookup throw KeyNotFoundException.
    /// </summary>
    internal readonly Dictionary<eWiringType, string> WIRING_CONVERTER = new Dictionary<eWiringType, string>()
    {
        { eWiringType.P1W2, "P1W2" }, { eWiringType.P1W3, "P1W3" }, { eWiringType.P3W3, "P3W3" }, { eWiringType.P3W4, "P3W4" }
    };


    /// <summary>
    /// Quantity to measure; selectMeasurementElement and selectMeasurementSigma take it together
    /// with an eMeasurementItem.
    /// </summary>
    public enum eMeasurementUnit
    {
        VOLTAGE,
        CURRENT,
        ACTIVE_POWER,
        REACTIVE_POWER,
        APPARENT_POWER,
        PHASE_DIFFERENCE
    }

    public enum eMeasurementItem
    {
        RMS,
        MEAN,
        DC
    }

    /// <summary>
    /// オブザーバへの通知要因です。
    /// </summary>
    public enum eNoticeFactor
    {
        /// <summary>
        /// open(true) casts this to int (0) and passes it as the factor of the completion notice.
        /// </summary>
        COMPLETE
    }

#endregion

    /// <summary>
    /// 製造メーカ欄の記載に使用する文字列です。
    /// 海外の他社製製品に対応するため、ユーザにより記載の変更が可能にしてあります。
    /// </summary>
    private string definedVendor = "WELBETOR";
    /// <summary>
    /// 機種名の記載に使用する文字列です。
    /// </summary>
    private string definedModel = string.Empty;
    /// <summary>
    /// オプションの記載に使用する文字列です。
    /// </summary>
    private string definedOption = string.Empty;

    /// <summary>
    /// 接続したインストゥルメントの製造メーカを記録するためのフィールドです。
    /// </summary>
    private string connectedVendor = string.Empty;
    /// <summary>
    /// 接続したインストゥルメントの機種名を記録するためのフィールドです。
    /// </summary>
    private string connectedModel = string.Empty;
    /// <summary>
    /// 接続したインストゥルメントのオプション記録に使用のフィールドです。
    /// </summary>
    private string connectedOption = string.Empty;
    /// <summary>
    /// 接続したインストゥルメントのシリアル番号を記録するためのフィールドです。
    /// </summary>
    private string connectedSerialNumber = string.Empty;

    /// <summary>
    /// サンプリングレートを保存するフィールドです。
    /// </summary>
    private string samplingRate = DEFAULT_SAMPLING_RATE;
    /// <summary>
    /// サンプリング回数を保存するフィールドです。
    /// </summary>
    private int samplingCount = DEFAULT_SAMPLING_COUNT;

    /// <summary>
    /// 当該ライブラリが対象とするインストゥルメントであるかを表すフラグです。
    /// </summary>
    private bool supported = true;

    /// <summary>
    /// インストゥルメントの接続方式によって読み込む画像を切り替えるため、
    /// その画像ファイルへのパスを格納するフィールドになります。
    /// 本設定は、各インストゥルメントのコンストラクで設定されるようになっており、
    /// 接続方法確定用の別関数を実行するための切り替え用のパス設定となります。
    /// </summary>
    private string imageFilePath = string.Empty;

    /// <summary>
    /// 画像ファイル格納ディレクトリの場所を指定する田うのフィールドです。
    /// ファイルパスの確定については、当クラスにて実施されます。
    /// </summary>
    private static string imageDirectoryPath = string.Empty;

    /// <summary>
    /// 逆当該ツールのマスタ情報が格納されているディレクトリの場所を指定する
    /// 田うのフィールドです。
    /// ファイルパスの確定については、自動化ツールで確定されます。
    /// </summary>
    private string masterDirectoryPath = string.Empty;

    /// <summary>
    /// 当インスタンスの生成を抑止するために protectedとして公開しないようにしてあります。
    /// </summary>
    protected cTargetInstrument()
    {
    }

    /// <summary>
    /// ハードディバイスでの処理を非同期化する処理において、その完了を
    /// 外部に通知するオブザーバを設定する関数です。
    /// </summary>
    /// <param name="observer">オブザーバ</param>
    /// <param name="n">通知時の番号</param>
    public void setObserver(iLibraryObserver observer, uint n)
    {
        // The number is handed back unchanged with every notice, so one observer shared by several
        // instruments can tell which instrument finished.
        instrumentObserver = observer;
        userNumber = n;
    }


    /// <summary>
    /// ハードディバイスでの処理を非同期化する処理において設定した、
    /// オブザーバをクリアするための関数です。
    /// </summary>
    public void clearObserver()
    {
        // userNumber is left as it was; afterwards notifyObserver does nothing, and a background
        // open that ends after this call sends no notice.
        instrumentObserver = null;
    }

    /// <summary>
    /// 登録したオブザーバに対して、処理の完了等を通知するための関数です。
    /// 要因により、その発行を適宜切り替えることが可能になります。
    /// </summary>
    /// <param name="factor"></param>
    public void notifyObserver(int factor)
    {
        // With no observer set, the notice is simply dropped, so synchronous callers need not
        // register anything.
        iLibraryObserver observer = instrumentObserver;
        if (observer != null)
            observer.notify(factor, userNumber);
    }

    /// <summary>
    /// 外部から非同期処理での処理結果の受け渡し用関数です。
    /// </summary>
    /// <returns></returns>
    public int getReturnValue()
    {
        // returnValue is written only by the task that open(true) starts, so it holds 0 until the
        // first background open ends and should be read after the COMPLETE notice.
        return returnValue;
    }

#region サンプリングレートの設定／取得関数

    /// <summary>
    /// サンプリングレートを外部から設定する関数です。
    /// </summary>
    /// <param name="rate">サンプリングレートの値</param>
    /// <returns></returns>
    internal int setSamplingRate(String rate)
    {
        // The text is stored as given with no check; isDefinedSamplingRate is the place where a
        // derived class judges a rate.
        samplingRate = rate;
        return NO_ERROR;
    }

    /// <summary>
    /// サンプリングレートを外部に送る関数です。
    /// </summary>
    /// <returns></returns>
    protected String getSamplingRate()
    {
        return samplingRate;
    }

    /// <summary>
    /// サンプリング回数を外部から設定する関数です。
    /// </summary>
    /// <returns></returns>
    internal int setSamplingCount(int count)
    {
        // Zero or negative counts are stored unchanged; the field starts at
        // DEFAULT_SAMPLING_COUNT.
        samplingCount = count;
        return NO_ERROR;
    }

    /// <summary>
    /// サンプリング回数を外部に送る関数です。
    /// </summary>
    /// <returns></returns>
    internal int getSamplingCount()
    {
        return samplingCount;
    }

    /// <summary>
    /// このライブラリは、dll化するとき、必須事項となります。
    /// nactiveから利用するとき、外部にライブラリで処理できないことを通知する
    /// 設定事項になります。
    /// </summary>
    /// <param name="s"></param>
    protected void setSupported(bool s)
    {
        // supported starts true, so an instrument stays supported unless its derived class calls
        // this with false.
        supported = s;
    }

    /// <summary>
    /// 対象器の定義されているサンプリングレートであるかを判別する関数です。
    /// 主に、ハイパワーアナライザで使用されます。
    /// デフォルトは、GPロジックで使用するため、true固定としています。
    /// </summary>
    /// <param name="rate"></param>
    /// <returns></returns>
    internal virtual bool isDefinedSamplingRate(double rate)
    {
        // The base accepts every rate; a derived class overrides this to limit rates to the ones
        // its instrument defines.
        return true;
    }

    /// <summary>
    /// このライブラリが対象とする製品であるかを外部から判別する関数です。
    /// </summary>
    /// <returns></returns>
    public bool isSupported()
    {
        return supported;
    }

    /// <summary>
    /// 当ライブラリが対象とするインストゥルメントの接続形態から外部から読み込む画像への
    /// ファイル名を返す関数です。
    /// 本ライブラリは、インストゥルメントの機種のみに対応するため、接続方法は、
    /// インストゥルメントの接続が推測される通常の接続の画像しか読み込まないように
    /// 設定してあります。
    /// なお、インストゥルメント単体の接続で変更がないため、本関数が利用されることは
    /// ありません。
    /// </summary>
    /// <param name="i">当ライブラリに対象とするインストゥルメントを接続に使用する
    /// 外部インストゥルメントの接続方法</param>
    /// <returns>対象とする外部インストゥルメントを使用した時に利用する画像への
    /// ファイル名を戻します。</returns>
    protected virtual String convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i)
    {
        // The base returns an empty name, so getImageFilePath then yields imageDirectoryPath
        // alone.
        return string.Empty;
    }

    /// <summary>
    /// DLLに指定する
    /// </summary>
    /// <param name="path"></param>
    static internal void setImageDirectoryPath(String path)
    {
        // The directory is static and shared by every instance, so it must be set before any
        // getImageFilePath call and changing it affects all instruments at once.
        imageDirectoryPath = path;
    }

    protected void setSettableScalingConstant(bool s)
    {
        // settableScalingConstant starts false until a derived class sets it.
        settableScalingConstant = s;
    }

    internal bool getSettableScalingConstant()
    {
        return settableScalingConstant;
    }

    internal void setDirectoryPath(string master)
    {
        // Unlike imageDirectoryPath this directory is per instance; getToolImageFilePath joins it
        // with imageFilePath.
        masterDirectoryPath = master;
    }


#endregion

    public String getImageFilePath()
    {
        // Uses the interface currently held by the base class, so the image follows the last
        // setRemoteInterface call.
        return getImageFilePath(getRemoteInterface());
    }

    /// <summary>
    /// 各器毎の画像ファイルへのパスを外部に公開する関数です。
    /// </summary>
    /// <returns></returns>
    public String getImageFilePath(cInstrument.eRemoteInterface i)
    {
        return Path.Combine(imageDirectoryPath, convertRemoteInterface2ImageFileName(i));
    }

    /// <summary>
    /// 各器毎の画像ファイルへのパスを設定する関数です。
    /// 本設定は画像ファイルの接続状況毎にパスの切り替えが必要になったために
    /// 導入したもので、その場合、本関数で切り替えをおこなう。
    /// なお、当関数は、コンストラクタ内で呼び出される想定です。
    /// </summary>
    /// <param name="path"></param>
    internal void setImageFilePath(String path)
    {
        imageFilePath = path;
    }

    /// <summary>
    /// 当ライブラリの生成　元アプリケーションが保存している
    /// 各器合せた目の画像ファイルへのパスを戻す関数です。
    /// </summary>
    /// <returns></returns>
    public String getToolImageFilePath()
    {
        // An unset imageFilePath gives an empty result rather than the master directory alone.
        if (imageFilePath == string.Empty)
            return string.Empty;
        return Path.Combine(masterDirectoryPath, imageFilePath);
    }

    /// <summary>
    /// 当ライブラリの生成媒体が取得している画像ファイルが
    /// 実在するかを異なるアプリケーション側が確認する関数です。
    /// </summary>
    /// <returns></returns>
    public bool isExistedToolImageFile()
    {
        // The result depends on both setDirectoryPath and setImageFilePath having been called.
        String file = getToolImageFilePath();
        
        // パスの確定ができていない場合は、存在しないことにする。
        if (file == string.Empty)
            return false;

        // File.Exists returns false instead of throwing when the path is invalid or not
        // accessible.
        return File.Exists(file);
    }

    /// <summary>
    /// 設定レンジが定格に合致しているかを確認する
    /// 関数になります。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isDefinedElement(int element)
    {
        // The base treats every element number as matching the rating; derived classes narrow it.
        return true;
    }

    /// <summary>
    /// 各相の定格に合致するレンジを選択したかを判定する関数であり、
    /// 例えば3V/300mVを選択したかを判定する関数です。
    /// </summary>
    /// <returns></returns>
    internal virtual bool isDefinedElementSigma()
    {
        return true;
    }

    /// <summary>
    /// 引数に渡したレンジから定格レンジに対して、想定外のレンジでないかを絶対誤差を物差しとで判定します。
    /// </summary>
    /// <param name="inputRange">試験対象器の入力可能なレンジ</param>
    /// <param name="baseRange">入力レンジの定格値</param>
    /// <returns></returns>
    protected bool isAllowableError(double inputRange, double baseRange)
    {
        // Relative error against the rating must stay under 1%: input 100.5 with base 100 gives
        // 0.005 and passes, while 101 gives exactly 0.01 and fails because the test is strict. A
        // baseRange of 0 gives NaN or infinity, so the result is false.
        return (Math.Abs(inputRange - baseRange) / baseRange) < ALLOWABLE_RANGE_ERROR;
    }

    /// <summary>
    /// 電圧入力レンジの入力レンジが定格に合致しているかを確認する
    /// 関数になります。
    /// なお、レンジは、有効桁数まで合わせられるか
    /// 不明なため、文字列から判別する方式を取っています。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isDefinedVoltageRange(String element, double range)
    {
        // The range arrives as a number while the element is text; every check from here to
        // isDefinedSensorRatio returns true in the base.
        return true;
    }

    /// <summary>
    /// 電圧入力レンジの入力レベルが定格に合致しているかを確認する
    /// 関数になります。
    /// なお、レンジは、有効桁数まで合わせられるか
    /// 不明なため、文字列から判別する方式を取っています。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isMaximumAllowableVoltageLevel(String element, double range, double level)
    {
        return true;
    }

    /// <summary>
    /// 電流入力レンジの入力レンジが定格に合致しているかを確認する
    /// 関数になります。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isDefinedCurrentRange(String element, double range)
    {
        return true;
    }

    /// <summary>
    /// 電流入力レンジの入力レベルが定格に合致しているかを確認する
    /// 関数になります。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isMaximumAllowableCurrentLevel(String element, double range, double level)
    {
        return true;
    }

    /// <summary>
    /// センサ入力レンジの入力レンジが定格に合致しているかを確認する
    /// 関数になります。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isDefinedSensorRange(String element, double range)
    {
        return true;
    }

    /// <summary>
    /// センサ入力レンジの入力レベルが定格に合致しているかを確認する
    /// 関数になります。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isMaximumAllowableSensorLevel(String element, double range, double level)
    {
        return true;
    }

    /// <summary>
    /// センサ変換比が定格に合致しているかを確認する
    /// 関数になります。
    /// </summary>
    /// <param name="element"></param>
    /// <returns></returns>
    internal virtual bool isDefinedSensorRatio(String element, double ratio)
    {
        return true;
    }

#region 製造メーカ名／型名／オプション名／シリアル番号の設定／取得関数

    /// <summary>
    /// 設定メーカ名を設定する関数です。
    /// </summary>
    /// <param name="Vendor"></param>
    protected void setDefinedVendor(string Vendor)
    {
        // Replaces the default text that definedVendor starts with; the connected vendor is kept
        // apart in connectedVendor.
        this.definedVendor = Vendor;
    }

    /// <summary>
    /// 定義メーカ名を取得する関数です。
    /// </summary>
    /// <returns></returns>
    protected String getDefinedVendor()
    {
        return definedVendor;
    }

    protected void setConnectedVendor(String vendor)
    {
        // connectedVendor, connectedModel and connectedOption start empty and hold what derived
        // code records after connecting, separate from the defined values they can be compared
        // with.
        connectedVendor = vendor;
    }

    protected String getConnectedVendor()
    {
        return connectedVendor;
    }

    internal void setDefinedModel(String model)
    {
        definedModel = model;
    }

    public String getDefinedModel()
    {
        return definedModel;
    }

    protected void setConnectedModel(String model)
    {
        connectedModel = model;
    }

    public String getConnectedModel()
    {
        return connectedModel;
    }

    internal void setDefinedOption(String option)
    {
        definedOption = option;
    }

    public String getDefinedOption()
    {
        return definedOption;
    }

    /// <summary>
    /// 当ライブラリで必要とするオプションがユーザのディスク上に存在をするかを
    /// 判定する関数です。
    /// </summary>
    /// <returns></returns>
    internal virtual bool isDefinedExternalOption()
    {
        // The base reports the needed option as present; derived classes override to check for it.
        return true;
    }

    internal void setConnectedOption(String option)
    {
        connectedOption = option;
    }

    public String getConnectedOption()
    {
        return connectedOption;
    }

    public void setConnectedSerialNumber(String serialNumber)
    {
        // A stored serial number survives only while settableConnectedSerialNumber is true or the
        // interface is NONE, because setRemoteInterface clears it otherwise.
        connectedSerialNumber = serialNumber;
    }

    public String getConnectedSerialNumber()
    {
        return connectedSerialNumber;
    }

    internal void setSettableConnectedSerialNumber(bool settable)
    {
        settableConnectedSerialNumber = settable;
    }

    public bool isSettableConnectedSerialNumber()
    {
        return settableConnectedSerialNumber;
    }

#endregion

#region 接続方式／接続方式毎の規定値等の設定／取得関数

    public virtual int getEnabledRemoteInterfaceCount()
    {
        return ENABLED_REMOTE_INTERFACE_TABLE.Length;
    }

    public virtual cInstrument.eRemoteInterface getEnabledRemoteInterface(int index)
    {
        // Derived classes may override both the count and the indexer to offer a different table,
        // and must keep them consistent.
        return ENABLED_REMOTE_INTERFACE_TABLE[index];
    }

    public override int setRemoteInterface(cInstrument.eRemoteInterface i)
    {
        // When user-chosen serial numbers are not allowed, choosing any real interface wipes the
        // stored serial so it is not carried over from an earlier connection; choosing NONE keeps
        // it. The base call runs in every case and its result is returned.
        if (!settableConnectedSerialNumber && i != eRemoteInterface.NONE)
            connectedSerialNumber = string.Empty;
            
        return base.setRemoteInterface(i);
    }



#endregion

#region 接続方式 = RS232利用の場合の各設定のデフォルト（標準設定）／各設定可能値の取得関数

    public virtual int getEnabledRS232BoudRateCount()
    {
        return ENABLED_RS232_BOUD_RATE_TABLE.Length;
    }

    public virtual eRS232BoudRate getEnabledRS232BoudRate(int index)
    {
        return ENABLED_RS232_BOUD_RATE_TABLE[index];
    }

    public virtual int getEnabledGpibDelimiterCount()
    {
        return ENABLED_GPIB_DELIMITER_EOI.Length;
    }

    public virtual eDelimiterEoi getEnabledGpibDelimiter(int index)
    {
        return ENABLED_GPIB_DELIMITER_EOI[index];
    }

    public virtual int getEnabledRS232FormatCount()
    {
        return ENABLED_RS232_FORMAT_TABLE.Length;
    }

    public virtual eRS232Format getEnabledRS232Format(int index)
    {
        return ENABLED_RS232_FORMAT_TABLE[index];
    }

    public int getEnabledRS232HandshakingCount()
    {
        return ENABLED_RS232_HANDSHAKING_TABLE.Length;
    }

    public eRS232Handshaking getEnabledRS232Handshaking(int index)
    {
        return ENABLED_RS232_HANDSHAKING_TABLE[index];
    }

    public virtual int getEnabledRs232DelimiterCount()
    {
        return ENABLED_RS232_DELIMITER_EOI.Length;
    }

    public virtual eDelimiterEoi getEnabledRs232Delimiter(int index)
    {
        return ENABLED_RS232_DELIMITER_EOI[index];
    }

    public int setDelimiterEoi(eDelimiterEoi delimiterEoi)
    {
        // Splits the combined choice into terminator and EOI flag, for example LF_EOI becomes (LF,
        // true), and passes the base overload's result straight back.
        return setDelimiterEoi( DELIMITER_CONVERTER[delimiterEoi], EOI_CONVERTER[delimiterEoi]);
    }
#endregion

#region 中継器

    /// <summary>
    /// 利用デバイスを自動検索する関数です。
    /// </summary>
    /// <returns></returns>
    public override int searchUsbInstrument()
    {
        // Calls straight into the base search; the following USB members likewise pass through
        // unchanged.
        return base.searchUsbInstrument();
    }

    /// <summary>
    /// USB-TMCで自動検索された個数を外部に返す関数です。
    /// </summary>
    /// <returns></returns>
    public override int getUsbSerialNumberCount()
    {
        return base.getUsbSerialNumberCount();
    }

    /// <summary>
    /// 接続可能なシリアル番号を外部に返す関数です。
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public override String getUsbSerialNumber(int index)
    {
        // The index should stay below getUsbSerialNumberCount().
        return base.getUsbSerialNumber(index);
    }

        /// <summary>
        /// 利用機器と自動化ツールを接続する関数です。
        /// 規定の機種以外で実行すると、NG（負の値で）戻ります。
        /// </summary>
        /// <returns></returns>
        public int open(bool background)
        {
            // The background path queues the open on the thread pool and returns NO_ERROR at
            // once; the real result is only known once the COMPLETE notice arrives.
            if (background)
            {
                Task t = Task.Run(() =>
                {
                    // returnValue is set before the notice so an observer can call getReturnValue
                    // from inside notify and see this result.
                    returnValue = open();
                    notifyObserver((int)eNoticeFactor.COMPLETE);
                });

                if (t == null)
                    return INTERNAL_ERROR;
                
                return NO_ERROR;
            }

            // The synchronous path returns the open result directly and sends no notice.
            return open();

        }
        public override int open()
        {
            // open(bool) calls this virtual method, so a derived override of open is also used on
            // the background path.
            return base.open();
        }

    /// <summary>
    /// 利用機器と自動化ツールを切り離す関数です。
    /// </summary>
    /// <returns></returns>
    public override int close()
    {
        // Passes through to the base; nothing here touches the stored identity or observer.
        return base.close();
    }
#endregion
    /// <summary>
    /// 対象器をスタンバイ状態にするのは、従来器と最終器は        state.iniを使用しているが、
    /// 現行器は、状態確認が不要なため、変更可能とするために用意した関数です。
    /// </summary>
    /// <returns></returns>
    virtual internal int backupStandby()
    {
        // The base needs no standby work and reports success.
        return NO_ERROR;
    }

    /// <summary>
    /// 対象器を初期化する関数です。
    /// </summary>
    /// <returns></returns>
    virtual public int initializeConfiguration()
    {
        // The default does nothing and reports success; derived instruments put their setup
        // commands in an override.
        return NO_ERROR;
    }

    /// <summary>
    /// 「1相2線」、「1相3線」、「3相3線」、「3相4線」
    /// などの結線方式を設定するためのメソッド
    /// </summary>
    /// <param name="element"></param>
    /// <param name="wiringType"></param>
    /// <returns></returns>
    virtual internal int selectWiring(String element, eWiringType wiringType)
    {
        // Takes a WIRING_CONVERTER key; the base ignores it and reports success.
        return NO_ERROR;
    }

    /// <summary>
    /// 「実効値」、「平均値」などの測定種を設定するためのメソッド
    /// </summary>
    /// <param name="element"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    virtual internal int selectMeasurementItem(String element, eMeasurementItem item)
    {
        // The base accepts any item without sending anything.
        return NO_ERROR;
    }

    /// <summary>
    /// 「電圧」、「電流」、「有効電力」、
    /// 「皮相電力」
    /// 「力率」
    /// などの測定パラメータを設定するためのメソッド
    /// </summary>
    /// <param name="element"></param>
    /// <param name="unit"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    virtual internal int selectMeasurementElement(String element, eMeasurementUnit unit, eMeasurementItem item)
    {
        return NO_ERROR;
    }

    /// <summary>
    /// 「合成値」などの平文の測定パラメータを設定するためのメソッド
    /// </summary>
    /// <param name="element"></param>
    /// <param name="type"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    virtual internal int selectMeasurementSigma(String element, eMeasurementUnit type, eMeasurementItem item)
    {
        return NO_ERROR;
    }


    /// <summary>
    /// 電圧入力レンジを設定するためのメソッド
    /// </summary>
    /// <param name="element"></param>
    /// <param name="range"></param>
    /// <returns></returns>
    virtual internal int selectInputVoltageRange(String element, String range)
    {
        // The range arrives as text here, unlike the numeric range in isDefinedVoltageRange.
        return NO_ERROR;
    }

    /// <summary>
    /// 電流入力レンジを設定するためのメソッド
    /// </summary>
    /// <param name="element"></param>
    /// <param name="range"></param>
    /// <returns></returns>
    virtual internal int selectInputCurrentRange(String element, String range, bool external)
    {
        // The external flag is ignored in the base.
        return NO_ERROR;
    }

    /// <summary>
    /// センサ変換比を設定するためのメソッド
    /// </summary>
    /// <param name="element"></param>
    /// <param name="ratio"></param>
    /// <returns></returns>
    virtual internal int enterSensorRatio(String element, String ratio)
    {
        return NO_ERROR;
    }

    /// <summary>
    /// 測定値(文字列)を取得するメソッド
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    virtual internal int queryInputValue(ref String value)
    {
        // The base hands back an empty string with success, so callers must handle an empty
        // reading.
        value=String.Empty;
        return NO_ERROR;
    }


    /// <summary>
    /// ハードディバイスの更新終了をホスト側に知らせる関数です。
    /// </summary>
    /// <param name="isUpdated"></param>
    /// <returns></returns>
    virtual internal int recvUpdated(ref bool isUpdated)
    {
        // The base reports the update as finished at once, so a caller polling this method stops
        // after its first call.
        isUpdated = true;
        return NO_ERROR;
    }
}
}
