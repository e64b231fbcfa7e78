/*
 * Holds the identity and session state shared by reference power instruments and builds
 * model-aware operations on the transport of cInstrumentSub. The configured vendor, model and
 * per-unit serial numbers are compared with what the instrument reports when open runs, and close
 * clears the connected values again. USB search results are narrowed to entries whose vendor and
 * product IDs match the values a derived constructor sets. Range, wiring and send methods are
 * virtual defaults that do nothing and report success or false, so a derived class overrides only
 * what its hardware supports. open can also run on a worker task, which stores its result for
 * getReturnValue and notifies a registered observer when done.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// Master Reference Power Instrument
    /// </summary>
    public abstract class cReferenceInstrument : cInstrumentSub, iLibrarySubject
    {
        /// <summary>表示画像格納ディレクトリのパス</summary>
        private static string imageDirectoryPath = string.Empty;

        /// <summary>通知タイミング 種別の種類と配列番号</summary>
        public enum eNoticeFactor
        {
            /// <summary>
            /// Its value 0 is the factor the background open passes to the observer's notify.
            /// </summary>
            COMPLETE
        }

        /// <summary>
        /// Returned by open here and in derived classes when the vendor, model or a serial number
        /// differs from the configured one.
        /// </summary>
        internal const int NOT_MATCHED_INSTRUMENT = -35;       /**< 選択機器不正エラー（シリアル番号不一致） */

        /// <summary>マスター機器インデックス</summary>
        internal const int MASTER_INDEX_NUMBER = 0;

        /// <summary>最大ユニット台数（機種別の配線経路数）</summary>
        internal const int MAX_UNIT = 3;

        /// <summary>交流/直流</summary>
        public enum eAcDc
        {
            /// <summary>
            /// Member values serve as indexes into acdc and as bit positions in getAcDc: DC is bit
            /// 0 and AC is bit 1.
            /// </summary>
            DC, /**< 直流 */
            AC  /**< 交流 */
        }
        /// <summary>出力 電圧/電流</summary>
        public enum eFunction
        {
            /// <summary>
            /// Likewise for function: VOLTAGE is bit 0 and CURRENT is bit 1 in getFunction.
            /// </summary>
            VOLTAGE,   /**< 電圧 */
            CURRENT    /**< 電流 */
        }
        /// <summary>力率 位相差</summary>
        internal enum ePFDirection
        {
            LAG,    /**< LAG:遅れ */
            LEAD    /**< LEAD:進み */
        }

        /// <summary>出力状態（値がそのまま :OUTP:STAT に送られる）</summary>
        internal enum eOutputState
        {
            OFF,    /**< 出力オフ */
            ON      /**< 出力オン */
        }

        /// <summary>配線経路の形式</summary>
        internal enum eWiringType
        {
            P1W2,   /**< 単相2線 */
            P1W3,   /**< 単相3線 */
            P3W3,   /**< 三相3線 */
            P3W4,   /**< 三相4線 */
        }

        /// <summary>USB機器のプロダクトID（製品ID）</summary>
        private ushort usbProductId;

        /// <summary>通知対象オブジェクト</summary>
        private iLibraryObserver instrumentObserver;

        /// <summary>オブジェクトの検索に用いるための個別のID</summary>
        private uint userNumber;

        /// <summary>スレッド処理の戻り値（非同期処理用）</summary>
        private int returnValue;

        /// <summary>
        /// One flag per eAcDc member, all false until a derived constructor sets them. The array is
        /// sized from the enum, so every member gets a slot.
        /// </summary>
        private bool[] acdc = Enumerable.ToArray<bool>(Enumerable.Repeat<bool>(false, Enum.GetValues(typeof(eAcDc)).Length));
        /// <summary>
        /// The same layout for eFunction, filled through setFunction.
        /// </summary>
        private bool[] function = Enumerable.ToArray<bool>(Enumerable.Repeat<bool>(false, Enum.GetValues(typeof(eFunction)).Length));
        /// <summary>USB機器のベンダーID（製造者ID）</summary>
        private ushort usbVendorId = 0x0B21;

        /// <summary>検索したUSB機器のシリアル番号の一覧</summary>
        private string[] serialNumberArray = new string[0];

        /// <summary>USB機器の型式</summary>
        private string definedModel = string.Empty;                         /* 初期化 */

        /// <summary>接続機器の名称</summary>
        private string connectedModel = string.Empty;                       /* 初期化 */

        /// <summary>設定されているUSB機器のシリアル番号</summary>
        private string[] definedSerialNumber = Enumerable.ToArray<string>(Enumerable.Repeat<string>(string.Empty, MAX_UNIT));

        /// <summary>無視する機器</summary>
        private bool[] definedSerialNumberIgnored = Enumerable.ToArray<bool>(Enumerable.Repeat<bool>(true, MAX_UNIT));

        /// <summary>無視することができない機器</summary>
        private bool[] definedSerialNumberDefined = Enumerable.ToArray<bool>(Enumerable.Repeat<bool>(true, MAX_UNIT));

        /// <summary>USB機器のベンダー</summary>
        private string definedVendor = "YOKOGAWA";                   /* 初期化 */

        /// <summary>接続されている機器のベンダー</summary>
        private string connectedVendor = string.Empty;                      /* 初期化 */

        /// <summary>接続されているUSB機器のシリアル番号</summary>
        private string[] connectedSerialNumber = Enumerable.ToArray<string>(Enumerable.Repeat<string>(string.Empty, MAX_UNIT));

        /// <summary>
        /// クラスを初期化し、インスタンス化する
        /// </summary>
        protected cReferenceInstrument()
        {
        }

        /// <summary>
        /// 通知オブジェクトを登録
        /// </summary>
        /// <param name="observer">観察者</param>
        public void setObserver(iLibraryObserver observer, uint n)
        {
            // userNumber is stored with the observer and passed back with every notification.
            instrumentObserver = observer;
            userNumber = n;
        }

        /// <summary>
        /// 通知オブジェクトを登録解除
        /// </summary>
        public void clearObserver()
        {
            instrumentObserver = null;
        }

        /// <summary>
        /// 通知オブジェクトに通知
        /// </summary>
        /// <param name="factor"></param>
        public void notifyObserver(int factor)
        {
            // With no observer registered, notifications are dropped without error.
            iLibraryObserver observer = instrumentObserver;
            if(observer != null){
                observer.notify(factor, userNumber);
            }
        }

        /// <summary>
        /// サブスレッドの戻り値を取得
        /// </summary>
        /// <returns></returns>
        public int getReturnValue()
        {
            // Holds the result of the last background open. It is meaningful only after the
            // COMPLETE notification, because the task writes it just before notifying.
            return returnValue;
        }

        protected void setAcDc(eAcDc e,bool has)
        {
            acdc[(int)e] = has;
        }

        /// <summary>
        /// Packs the flags into an integer with element n at bit n. Example: {false, true} gives 0
        /// + (1 &lt;&lt; 1) = 2, and {true, true} gives 3.
        /// </summary>
        private int convertBoolArray2Integer(bool[] bitArray)
        {
            int value = 0;
            for(int n = 0; n < bitArray.Length; n++)
            {
                value += Convert.ToInt32(bitArray[n]) << n;
            }
            return value;
        }
        /// <summary>
        /// getAcDc and getFunction expose the flags as bitmasks, while hasAcDc and hasFunction read
        /// one flag by its enum index.
        /// </summary>
        public int getAcDc()
        {
            return convertBoolArray2Integer(acdc);
        }
        public bool hasAcDc(eAcDc e)
        {
            return acdc[(int)e];
        }

        internal void setFunction(eFunction f, bool has)
        {
            function[(int)f] = has;
        }
        public int getFunction()
        {
            return convertBoolArray2Integer(function);
        }
        public bool hasFunction(eFunction f)
        {
            return function[(int)f];
        }

        /// <summary>
        /// These defaults report no usable range, so an instrument that does not override them
        /// rejects every level.
        /// </summary>
        internal virtual bool convertVoltageLevel2VoltageRange(double levelValue, ref double range)
        {
            return false;
        }
        internal virtual bool convertCurrentLevel2CurrentRange(double levelValue, ref double range)
        {
            return false;
        }
        internal virtual bool convertSensorLevel2SensorRange(double levelValue, ref double range)
        {
            return false;
        }

        internal virtual bool isDefinedFrequency(double frequency)
        {
            return false;
        }
        /// <summary>
        /// 画像ディレクトリを指定
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        internal static void setImageDirectoryPath(string path)
        {
            // The path is static, so one directory serves every instance. Until it is set,
            // Path.Combine with an empty first part returns only the file name.
            imageDirectoryPath = path;
        }
        /// <summary>
        /// 表示画像ファイル名の取得
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        protected virtual string convertRemoteInterface2ImageFileName(eRemoteInterface i)
        {
            return string.Empty;
        }

        /// <summary>
        /// Uses the currently configured remote interface. When that interface has no image, the
        /// file name is empty and the result is just the directory path.
        /// </summary>
        public string getImageFilePath()
        { 
            return getImageFilePath(getRemoteInterface());
        }
        public string getImageFilePath(eRemoteInterface i)
        {
            return Path.Combine(imageDirectoryPath, convertRemoteInterface2ImageFileName(i));
        }

        /// <summary>
        /// Derived classes loop up to this count when reading serials and counting enabled units.
        /// The per-unit arrays hold MAX_UNIT entries, so a larger count would index past them.
        /// </summary>
        public virtual int getMaxUnit()
        {
            return MAX_UNIT;
        }

        /// <summary>
        /// USB機器のベンダーIDを設定
        /// </summary>
        /// <param name="id"></param>
        protected void setUsbVendorId(ushort id)
        {
            usbVendorId = id;
        }
        /// <summary>
        /// USB機器のプロダクトIDを設定
        /// </summary>
        /// <param name="id"></param>
        protected void setUsbProductId(ushort id)
        {
            usbProductId = id;
        }

        protected void setDefinedVendor(string Vendor)
        {
            definedVendor = Vendor;
        }

        protected string getDefinedVendor()
        {
            return definedVendor;
        }

        /// <summary>
        /// 使用機器の機種名を設定
        /// </summary>
        /// <param name="model"></param>
        protected void setDefinedModel(string model)
        {
            definedModel = model;
        }
        /// <summary>
        /// 使用機器の機種名を取得
        /// </summary>
        /// <returns></returns>
        public string getDefinedModel()
        {
            return definedModel;
        }

        /// <summary>
        /// 接続機器のModelを取得
        /// </summary>
        /// <returns></returns>
        public string getConnectedModel()
        {
            return connectedModel;
        }

        /// <summary>
        /// 機種名（Model）の判定
        /// </summary>
        /// <returns></returns>
        public bool isModelMatched()
        {
            // An exact string comparison. Before open, connectedModel is empty, so this returns
            // false whenever a model is defined.
            return getConnectedModel() == getDefinedModel();
        }

        /// <summary>
        /// 指定無しを設定
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <param name="isIgnored">指定無し</param>
        /// <returns></returns>
        internal void setIgnored(int index, bool isIgnored)
        {
            // Every unit starts out ignored. A unit takes part in serial checks, range unit counts
            // and image selection only after setIgnored(index, false), and index must be 0 to 2.
            definedSerialNumberIgnored[index] = isIgnored;
        }
        /// <summary>
        /// 指定無しが設定されているかの確認
        /// </summary>
        /// <returns></returns>
        public bool isIgnored(int index)
        {
            return definedSerialNumberIgnored[index];
        }
        /// <summary>
        /// 指定無し（空文字"")を設定
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <param name="isEmpty">指定無し（空文字"")</param>
        /// <returns></returns>
        internal void setDefined(int index, bool isEmpty)
        {
            // All entries start true; this only stores the flag that isDefined returns.
            definedSerialNumberDefined[index] = isEmpty;
        }
        /// <summary>
        /// 指定無し（空文字"")が設定されているかの確認
        /// not defined (empty string "")
        /// </summary>
        /// <returns></returns>
        public bool isDefined(int index)
        {
            return definedSerialNumberDefined[index];
        }

        public virtual int getEnabledRemoteInterfaceCount()
        {
            return 0;
        }

        public virtual eRemoteInterface getEnabledRemoteInterface(int index)
        {
            return eRemoteInterface.NONE;
        }

        /// <summary>
        /// 使用機器のシリアル番号を設定
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <param name="serialNumber">シリアル番号</param>
        /// <returns></returns>
        public int setDefinedSerialNumber(int index, string serialNumber)
        {
            // Stored as given, and the method always returns 0. An empty string lets open accept
            // any connected unit at that index.
            definedSerialNumber[index] = serialNumber;
            return 0;
        }
        /// <summary>
        /// 使用機器のシリアル番号を取得
        /// </summary>
        /// <returns></returns>
        public virtual string getDefinedSerialNumber(int index)
        {
            return definedSerialNumber[index];
        }

        /// <summary>
        /// 接続機器のシリアル番号を設定
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <param name="serialNumber">シリアル番号</param>
        /// <returns></returns>
        internal void setConnectedSerialNumber(int index, string serialNumber)
        {
            connectedSerialNumber[index] = serialNumber;
        }

        ///<summary>
        /// 接続機器の取得
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <returns></returns>
        public bool isConnected(int index)
        {
            return (connectedSerialNumber[index] != string.Empty);
        }
        ///<summary>
        /// シリアル番号の判定
        /// </summary>
        /// <param name="index">インデックス番号</param>
        /// <returns></returns>
        public virtual bool isSerialNumberMatched(int index)
        {
            // An exact comparison, so an empty configured serial matches only an empty connected
            // one, unlike the more lenient check in open.
            return (connectedSerialNumber[index] == definedSerialNumber[index]);
        }

        /// <summary>
        /// 接続機器のシリアル番号を取得
        /// get Connected Serial Number
        /// </summary>
        /// <returns></returns>
        public virtual string getConnectedSerialNumber(int index)
        {
            return connectedSerialNumber[index];
        }

        /// <summary>
        /// リモートパラメータを設定(USBTMCの場合はパラメータをシリアル番号に変換)
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public override int setRemoteParameter(string parameter)
        {
            // For USBTMC the given parameter passes through convertParameter2SerialNumber before
            // it is stored; other interfaces pass it through unchanged. The search list entries
            // are built with convertSerialNumber2Parameter.
            if (getRemoteInterface() == eRemoteInterface.USBTMC)
            {
                return base.setRemoteParameter(convertParameter2SerialNumber(parameter));
            }
            else
            {
                return base.setRemoteParameter(parameter);
            }
        }


        /// <summary>
        /// 指定したUSB機器の機種名を検索する
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// 指定した製造者IDと製品IDに一致するUSB機器のシリアル番号を取得する
        /// この機能を使うにはTmCtlのドライバが必須
        /// </remarks>
        public override int searchUsbInstrument()
        {
            // Runs the base search first, then keeps only entries whose vendor and product IDs
            // match this instrument, each stored in parameter form. The filtered list replaces the
            // previous one entirely, and on a base error the old list is kept.
            int returnValue = 0;
            returnValue = base.searchUsbInstrument();
            if (returnValue != 0)
            {
                return returnValue;
            }

            System.Collections.Generic.List<string> buf = new System.Collections.Generic.List<string>();
            // The base versions are called explicitly because the overrides below return the
            // filtered list, not the full one.
            for (int n = 0; n < base.getUsbSerialNumberCount(); n++)
            {
                if (getUsbVendorId(n) == usbVendorId && getUsbProductId(n) == usbProductId)
                {
                    buf.Add(convertSerialNumber2Parameter(base.getUsbSerialNumber(n)));
                }
            }
            serialNumberArray = buf.ToArray();
            buf.Clear();

            return 0;
        }

        /// <summary>
        /// USB機器のシリアル番号一覧の要素数を取得する
        /// </summary>
        /// <returns></returns>
        public override int getUsbSerialNumberCount()
        {
            return serialNumberArray.Length;
        }
        /// <summary>
        /// USB機器のシリアル番号一覧を取得する
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override string getUsbSerialNumber(int index)
        {
            // An index out of range returns an empty string instead of throwing.
            if (index < 0 || serialNumberArray.Length <= index)
            {
                return string.Empty;
            }
            return serialNumberArray[index];
        }


        /// <summary>
        /// With background true, open runs on a thread-pool task and this call returns 0 at once.
        /// The real result is read with getReturnValue after the observer receives COMPLETE. The
        /// virtual open is called in both modes, so a derived override always runs.
        /// </summary>
        public int open(bool background)
        {
            if (background)
            {
                Task task = Task.Run(() =>
                {
                    returnValue = open();
                    notifyObserver((int)eNoticeFactor.COMPLETE);

                });
                if (task == null)
                {
                    return INTERNAL_ERROR;
                }
                return 0;
            }
            else
            {
                return open();
            }
        }

        /// <summary>
        /// (指定したリモートインターフェースによって)機器とのセッションを確立
        /// </summary>
        /// <returns></returns>
        public override int open()
        {
            int returnValue = 0;

            returnValue = base.open(); // 初期化処理を実行
            if (returnValue != 0)
            {
                return returnValue;
            }

            // recvIdentify fills the connected vendor, model and master serial in place; a derived
            // open may later overwrite the master serial.
            returnValue = recvIdentify(ref connectedVendor, ref connectedModel, ref connectedSerialNumber[MASTER_INDEX_NUMBER]);
            if (returnValue != 0)
            {
                return returnValue;
            }

            // 製造者名、機種名
            if (definedVendor != connectedVendor || definedModel != connectedModel)
            {
                // Vendor and model must both match exactly, whatever the ignore flags say.
                return NOT_MATCHED_INSTRUMENT;
            }

            // The master serial is compared only when index 0 is enabled and a serial is
            // configured for it; an empty configured serial accepts any instrument.
            if (!definedSerialNumberIgnored[MASTER_INDEX_NUMBER] 
            && definedSerialNumber[MASTER_INDEX_NUMBER] != string.Empty 
            && definedSerialNumber[MASTER_INDEX_NUMBER] != connectedSerialNumber[MASTER_INDEX_NUMBER])
            {
                return NOT_MATCHED_INSTRUMENT;
            }

            return 0;
        }

        /// <summary>
        /// 機器とのセッションを終了
        /// </summary>
        /// <returns></returns>
        public override int close()
        {
            int returnValue = 0;

            // If the transport close fails, the connected identity is left as it was.
            returnValue = base.close();
            if (returnValue != 0)
            {
                return returnValue;
            }

            connectedVendor = string.Empty;
            connectedModel = string.Empty;
            // Replaces the array with MAX_UNIT empty strings instead of clearing the entries one
            // by one.
            connectedSerialNumber = Enumerable.ToArray<string>(Enumerable.Repeat<string>(string.Empty, MAX_UNIT));

            return 0;
        }

        /// <summary>
        /// 機器の初期化
        /// </summary>
        /// <returns></returns>
        public virtual int initializeConfiguration()
        {
            return 0;
        }

        internal virtual int selectOutput(eFunction function, bool external)
        {
            return 0;
        }
        internal virtual int selectOutput(eWiringType type, int priorityindex)
        {
            return 0;
        }

        /// <summary>
        /// The default reports all four conditions as clear and returns success.
        /// </summary>
        internal virtual int checkInstrumentCondition(ref bool isUnstable, ref bool isNotCorrectedConfig,  ref bool isVoltageTripped,  ref bool isCurrentTripped)
        {
            isUnstable = false;
            isNotCorrectedConfig = false;
            isVoltageTripped = false;
            isCurrentTripped = false;
            return 0;
        }

        /// <summary>
        /// The send defaults return 0 without sending anything.
        /// </summary>
        internal virtual int sendSourceVoltageRange(string range)
        {
            return 0;
        }
        internal virtual int sendSourceVoltageLevelValue(string levelValue)
        {
            return 0;
        }

        internal virtual int sendSourceCurrentRange(string range)
        {
            return 0;
        }
        internal virtual int sendSourceCurrentLevelValue(string levelValue)
        {
            return 0;
        }
        internal virtual int sendSourceSensorRange(string range)
        {
            return 0;
        }
        internal virtual int sendSourceSensorLevelValue(string levelValue)
        {
            return 0;
        }

        internal virtual int sendOscillatorFrequency(string frequency)
        {
            return 0;
        }

        internal virtual int sendSourcePFactorDirection(ePFDirection direction)
        {
            return 0;
        }
        internal virtual int sendSourcePFactorValue(string value)
        {
            return 0;
        }
        internal virtual int sendOutputState(string state)
        {
            return 0;
        }
    }
}
