/*
 * Wraps the base instrument connection with the settings and call order needed to reach a
 * measuring instrument over GPIB, LAN (VXI11), USBTMC or RS-232. Callers first store an interface
 * and a parameter string, and may check the string against the pattern for that interface. Then
 * open() opens the line, sets a 10 second timeout, applies the terminator and EOI, clears the
 * device and, for GPIB and RS-232, confirms it answers an identification query. After that all
 * traffic goes through send and receive, which honour a one-shot abort flag; query, the register
 * commands and the identification helpers are built on those two.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CalibrationClassLibrary
{
    //!
    //!@brief 機器情報抽象クラス
    //!
    public abstract class cInstrumentSub : cInstrument
    {
        //+++++++++++++++++++++++++++++
        // 定数
        //+++++++++++++++++++++++++++++
        // ----- General informations -----
        //IDNクエリに対するレスポンスの最大バイト数
        //シリアルナンバーで最も長い機種はPX8にて「EN06Y87008SU004」の15バイトが最長
        //将来を見越して128バイトと定義
        private const int MAX_SERIAL_NUMBER_COUNT = 128;
        //通信待機時間(0.1秒単位)のデフォルト値
        private const int DEFAULT_TIMEOUT_POINT_ONE_SEC = 100;
        //IDNクエリの返信を,(カンマ)で分割するための区切り文字
        private const string STRING_SPLITTER = ",";
        //正規表させず
        internal const int NOT_REGEX = -17;
        //通信のAbortorのステータスを返す
        internal const int ABORT_PROCESSING = -19;

        // ----- GPIB/LAN/USB/RS232C parameter regex -----
        //何でも一致する
        private const string ANY_REGEX = "^.*$";
        //GPIB の ADDRESS に指定できる文字列は0～30
        private const string GPIB_ADDRESS_REGEX = "^([12]?[0-9]|30)$";
        //IPアドレスの8bit分を表す正規表現を定義
        private const string OCTET_REGEX = "([1-9]?[0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])";
        //IPアドレスの正規表現
        private const string IP_ADDRESS_REGEX = "^(" + OCTET_REGEX + "[.]){3}" + OCTET_REGEX + "$";
        //ポート番号:ビットレート,フォーマット,ハンドシェーキングを設定する
        private const string RS232_PARAMETER_REGEX = "^([1-9][0-9]?|1[0-9]{2}|2[0-4][0-9]|25[0-5]),[0-7],[0-5],[0-2]$";

        // ----- USB serial number count -----
        //USBシリアルナンバー一覧で扱える最大数
        private const int MAX_USB_SERIAL_NUMBER_COUNT = 256;

        // ----- RS232 port number -----
        //ポート番号の最小値
        private const int MIN_RS232_PORT_NUMBER = 1;
        //ポート番号の最大値
        private const int MAX_RS232_PORT_NUMBER = 255;

        //+++++++++++++++++++++++++++++
        // フィールド
        //+++++++++++++++++++++++++++++
        //アボートされたか否か
        private bool aborted = false;

        //通信インターフェースの種類（GPIB/LAN/USB/RS232C）
        private eRemoteInterface remoteInterface = eRemoteInterface.NONE;

        //
        //各インターフェースのパラメーターの正規表現を格納するテーブル
        //
        private readonly Dictionary<eRemoteInterface, string> PARAMETER_REGEX_TABLE = new Dictionary<eRemoteInterface, string>()
        {
            { eRemoteInterface.NONE, ANY_REGEX },
            { eRemoteInterface.USBTMC, ANY_REGEX },
            { eRemoteInterface.GPIB, GPIB_ADDRESS_REGEX },
            { eRemoteInterface.VXI11, IP_ADDRESS_REGEX },
            { eRemoteInterface.RS232, RS232_PARAMETER_REGEX },
        };

        //通信インターフェースのパラメーター
        private string remoteParameter = string.Empty;

        //
        //RS232のボーレートを外部から文字列で指定するための変換テーブル
        //
        private readonly Dictionary<eRS232BoudRate, string> BAUDRATE_CONVERTER = new Dictionary<eRS232BoudRate, string>()
        {
            { eRS232BoudRate.___1200BPS, "0" },
            { eRS232BoudRate.___2400BPS, "1" },
            { eRS232BoudRate.___4800BPS, "2" },
            { eRS232BoudRate.___9600BPS, "3" },
            { eRS232BoudRate.__19200BPS, "4" },
            { eRS232BoudRate.__38400BPS, "5" },
            { eRS232BoudRate.__57600BPS, "6" },
            { eRS232BoudRate._115200BPS, "7" },
        };

        //
        //RS232のフォーマットを外部から文字列で指定するための変換テーブル
        //
        private readonly Dictionary<eRS232Format, string> FORMAT_CONVERTER = new Dictionary<eRS232Format, string>()
        {
            { eRS232Format._8BIT___NO_PARITY_1______STOP_BIT, "0" },
            { eRS232Format._7BIT_EVEN_PARITY_1______STOP_BIT, "1" },
            { eRS232Format._7BIT__ODD_PARITY_1______STOP_BIT, "2" },
            { eRS232Format._8BIT__ODD_PARITY_1______STOP_BIT, "3" },
            { eRS232Format._7BIT___NO_PARITY_1_HALF_STOP_BIT, "4" },
            { eRS232Format._8BIT___NO_PARITY_2______STOP_BIT, "5" },
        };

        //
        //RS232のハンドシェーキングを外部から文字列で指定するための変換テーブル
        //
        private readonly Dictionary<eRS232Handshaking, string> HANDSHAKING_CONVERTER = new Dictionary<eRS232Handshaking, string>()
        {
            { eRS232Handshaking.NONE, "0" },
            { eRS232Handshaking.XON_XOFF, "1" },
            { eRS232Handshaking.CTS_RTS, "2" },
        };

        //ターミネータ
        private cInstrument.eDelimiter delimiter = eDelimiter.LF;

        //EOIラインを使うか否か
        private bool eoi = true;

        //
        //IDNクエリの応答から取り出すパラメーターの種類を定義
        //
        private enum eIdentify
        {
            /// <summary>
            /// Each member's integer value is the position of that field in the comma-split *IDN?
            /// reply, and the member count (4) is the fewest fields recvIdentify accepts. Adding a
            /// member raises that minimum, and reordering changes which field lands in which
            /// output.
            /// </summary>
            VENDOR, MODEL, SERIAL_NUMBER, VERSION
        };

        //
        //RS232のボーレート
        //
        public enum eRS232BoudRate
        {
            /// <summary>
            /// BAUDRATE_CONVERTER turns these into the digits "0" to "7" for the second field of
            /// the RS-232 string, so __19200BPS becomes "4". A member with no entry there makes the
            /// lookup throw KeyNotFoundException, and RS232_PARAMETER_REGEX allows only 0 to 7 in
            /// that field.
            /// </summary>
            ___1200BPS,
            ___2400BPS,
            ___4800BPS,
            ___9600BPS,
            __19200BPS,
            __38400BPS,
            __57600BPS,
            _115200BPS,
        };

        //
        //RS232のデータフォーマット
        //
        public enum eRS232Format
        {
            /// <summary>
            /// FORMAT_CONVERTER maps these to "0" to "5" for the third field, the range
            /// RS232_PARAMETER_REGEX allows; _7BIT___NO_PARITY_1_HALF_STOP_BIT becomes "4".
            /// </summary>
            _8BIT___NO_PARITY_1______STOP_BIT,
            _7BIT_EVEN_PARITY_1______STOP_BIT,
            _7BIT__ODD_PARITY_1______STOP_BIT,
            _8BIT__ODD_PARITY_1______STOP_BIT,
            _7BIT___NO_PARITY_1_HALF_STOP_BIT,
            _8BIT___NO_PARITY_2______STOP_BIT,
        };

        //
        //RS232のハンドシェーキング
        //
        public enum eRS232Handshaking
        {
            /// <summary>
            /// HANDSHAKING_CONVERTER maps these to "0" to "2" for the last field; CTS_RTS becomes
            /// "2".
            /// </summary>
            NONE,
            XON_XOFF,
            CTS_RTS,
        };

        //+++++++++++++++++++++++++++++
        // 公開メソッド
        //+++++++++++++++++++++++++++++
        //
        //!@brief デフォルトコンストラクタ
        //!
        protected cInstrumentSub()
        {
        }

        //
        //!@brief 通信インターフェースの設定
        //!@param[in] eRemoteInterface：通信インターフェースの種類をeRemoteInterfaceで指定
        //!@return エラーコード：cLibraryManagerで定義されている
        //!@note NONEを渡した場合は回線が開かれないことに注意
        //!
        public virtual int setRemoteInterface(eRemoteInterface i)
        {
            // Only stores the choice and opens nothing. checkRemoteParameter picks its pattern
            // from this value and open() uses it, so set the interface before checking or opening.
            remoteInterface = i;
            return NO_ERROR;
        }

        //
        //!@brief 通信インターフェースの取得
        //!@param[in] なし
        //!@return eRemoteInterface：通信インターフェース
        //!
        public eRemoteInterface getRemoteInterface()
        {
            return remoteInterface;
        }


        //
        //!@brief パラメーターチェック
        //!@param[in] string：パラメーター
        //!@return 真偽値
        //!@note 条件エラーチェックの一種
        //!
        internal bool checkRemoteParameter(string parameter)
        {
            return Regex.IsMatch(parameter, PARAMETER_REGEX_TABLE[remoteInterface]) == true;
        }


        //
        //!@brief 通信パラメーターを選択して設定するsetRemoteParameter()をラッピングした関数
        //!@param[in] int：ポート番号
        //!@param[in] eRS232BoudRate：ボーレート
        //!@param[in] eRS232Format：データフォーマット
        //!@param[in] eRS232Handshaking：ハンドシェーキング
        //!@return エラーコード：cLibraryManagerで定義されている
        //!@note 複雑な文字列を覚えておく必要が無いので、上記関数よりも使いやすい
        //!
        public int setRemoteParameterForRS232(int portNumber, eRS232BoudRate boudRate, eRS232Format format, eRS232Handshaking handshaking)
        {
            // Builds port,baud,format,handshaking as one string. Port 3 with ___9600BPS, 8-bit no
            // parity and no handshaking gives "3,3,0,0". The port number is written as given and
            // not range-checked here, and an enum value missing from a converter throws
            // KeyNotFoundException.
            string[] array = { portNumber.ToString(), BAUDRATE_CONVERTER[boudRate], FORMAT_CONVERTER[format], HANDSHAKING_CONVERTER[handshaking] };
            return setRemoteParameter(string.Join(STRING_SPLITTER, array));
        }


        //
        //!@brief 通信パラメーターの設定
        //!@param[in] string：パラメーター
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        public virtual int setRemoteParameter(string parameter)
        {
            // In this class the string is stored without checking. It takes effect at the next
            // open(), not on a line that is already open.
            remoteParameter = parameter;
            return NO_ERROR;
        }

        //
        //!@brief 通信パラメーターの取得
        //!@param[in] なし
        //!@return string：パラメーター
        //!
        public virtual string getRemoteParameter()
        {
            return remoteParameter;
        }


        //
        //!@brief 送受信に使うターミネータとEOIラインを使用するか否かを設定する
        //!@param[in] eDelimiter：ターミネータの種類
        //!@param[in] bool：EOIラインを使用するならtrue
        //!@return エラーコード：cLibraryManagerで定義されている
        //!@note eDelimiter.OMITはOffと同じ
        //!
        internal int setDelimiterEoi(eDelimiter d, bool e)
        {
            // Held until open() applies it. Because open() returns ALREADY_OPENED before reaching
            // that step, a change made while the line is open applies only after close and reopen.
            delimiter = d;
            eoi = e;
            return NO_ERROR;
        }

        //
        //!@brief 機器をオープンする
        //!@param[in] なし
        //!@return エラーコード：cLibraryManagerで定義されている
        //!@note 用意されているシーケンスは以下の通り
        //!@note 1.回線オープン
        //!@note 2.タイムアウトの設定
        //!@note 3.ターミネータ/EOIラインの使用
        //!@note 4.機器をオープン後に現在積まれているコマンドをクリア
        //!@note 5.接続性が必要なインターフェース（GPIB/RS232C）は機器のステータスを取得してみる
        //!
        public virtual int open()
        {
            int err = NO_ERROR;

            //========================
            // 1.機器の回線オープン
            //========================
            if (isOpened() == true)
            {
                // A second open on an open line returns at once and leaves the timeout, terminator
                // and device state as they were.
                return ALREADY_OPENED;
            }
            if (remoteInterface == eRemoteInterface.NONE)
            {
                // NONE is the initial value, so an instance that never had setRemoteInterface
                // called cannot open.
                return CANT_OPEN;
            }
            // Passes the stored interface and parameter to the two-argument open. Every later step
            // talks over this line, so a failure here ends the sequence.
            err = open(remoteInterface, remoteParameter);
            if (err != NO_ERROR)
            {
                return err;
            }

            //========================
            // 2.デフォルトタイムアウトの設定
            //========================
            err = setTimeOut(DEFAULT_TIMEOUT_POINT_ONE_SEC);
            // The timeout just set is DEFAULT_TIMEOUT_POINT_ONE_SEC = 100 in 0.1 s units, which is
            // 100 × 0.1 s = 10 s.
            if (err != NO_ERROR)
            {
                return err;
            }

            //========================
            // 3.ターミネータ/EOIラインの使用
            //========================
            err = setDelimiter(delimiter, eoi);
            // This applies the terminator and EOI chosen through setDelimiterEoi, or LF with EOI
            // on if that was never called.
            if (err != NO_ERROR)
            {
                return err;
            }

            //========================
            // 4.機器オープン後のクリア
            //========================
            err = clear();
            // The clear runs after the line settings are in place, so it empties the device's
            // pending commands before the identification check and the caller's first command.
            if (err != NO_ERROR)
            {
                return err;
            }

            //========================
            // 5.通信性能を必要とするインターフェースの事前チェック
            //========================
            if (remoteInterface == eRemoteInterface.GPIB || remoteInterface == eRemoteInterface.RS232)
            {
                // USBTMC and VXI11 skip this check; for them open returns NO_ERROR as soon as the
                // clear succeeds.
                err = checkConnection();
                if (err != NO_ERROR)
                {
                    return err;
                }
            }
            return NO_ERROR;
        }

        //
        //!@brief 機器をクローズする
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        public override int close()
        {
            //======================
            // アボート状態のクリア
            //======================
            aborted = false;

            // The abort flag is cleared just above, so an abort requested in this session does not
            // cancel the first send or receive after the next open.
            return base.close();
        }

        //
        //!@brief 機器と通信できるか否かを診る
        //!@param[out] なし
        //!@return エラーコード：cLibraryManagerで定義されている
        //!@note GPIBとRS232は、機器の設定（アドレス番号・ビットレート…etc）が異なるケースでも回線オープンそのものは可能である。
        //!@note そこで、識別クエリを送って機器の応答を確認する。
        //!
        private int checkConnection()
        {
            //高負荷な作業中だったり、画面のタッチ操作中だったりすると、通信できないことがある
            //そのため、識別クエリを2回まで試す
            for (int i = 0; i < 2; i++)
            {
                string message = string.Empty;
                // Any successful *IDN? round trip counts; the reply text is not examined. Any
                // other failure, such as a timeout, is tried once more and then reported as
                // COMMUNICATION_ERROR, so the original code is not passed on.
                int err = recvIdentify(ref message);

                //応答が帰ってくれば通信できている
                if (err == NO_ERROR)
                {
                    return NO_ERROR;
                }

                //アボートされた場合は、通信不能と区別するため専用のエラーコードを返す
                if (err == ABORT_PROCESSING)
                {
                    // An abort stops the retries at once. send or receive has already reset the
                    // flag by the time this code comes back.
                    return ABORT_PROCESSING;
                }
            }

            //応答が得られなかった場合は通信エラーを返す
            return COMMUNICATION_ERROR;
        }

        //
        //!@brief USB接続の機器を検索する
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        public virtual int searchUsbInstrument()
        {
            int err = NO_ERROR;
            // The search uses USBTMC with an empty parameter. The count, serial numbers and IDs
            // read by the getters below come from this search.
            err = searchDeviceEx(eRemoteInterface.USBTMC, string.Empty);
            if (err != NO_ERROR)
            {
                return err;
            }
            return NO_ERROR;
        }

        //
        //!@brief 検索で見つかったUSB機器の数を取得する
        //!@return int：機器の数
        //!
        public virtual int getUsbSerialNumberCount()
        {
            return getDeviceCountEx();
        }

        //
        //!@brief 検索で見つかったUSB機器のシリアルナンバーを取得する
        //!@param[in] int：インデックス
        //!@return string：シリアルナンバー
        //!
        public virtual string getUsbSerialNumber(int index)
        {
            return getDeviceExAddress(index);
        }

        //
        //!@brief 検索で見つかったUSB機器のベンダーIDを取得する
        //!@param[in] int：インデックス
        //!@return ushort：ベンダーID
        //!
        internal ushort getUsbVendorId(int index)
        {
            return getDeviceExVendorId(index);
        }

        //
        //!@brief 検索で見つかったUSB機器のプロダクトIDを取得する
        //!@param[in] int：インデックス
        //!@return ushort：プロダクトID
        //!
        internal ushort getUsbProductId(int index)
        {
            return getDeviceExProductId(index);
        }

        //
        //!@brief コマンドを送信する
        //!@param[in] string：コマンド
        //!@return エラーコード：cLibraryManagerで定義されている
        //!@note 送信の前後でアボートされていたらABORT_PROCESSINGを返す
        //!
        internal override int send(string message)
        {
            // A pending abort cancels this send before anything is written. The flag is reset, so
            // one abort() cancels exactly one send or receive.
            if (aborted == true)
            {
                aborted = false;
                return ABORT_PROCESSING;
            }

            int err = base.send(message);

            // Checked again because the flag can be set while base.send runs. The send's own
            // result is then dropped and ABORT_PROCESSING returned, even if the command was
            // written.
            if (aborted == true)
            {
                aborted = false;
                return ABORT_PROCESSING;
            }
            return err;
        }

        //
        //!@brief 応答を受信する
        //!@param[out] string：受信した文字列
        //!@return エラーコード：cLibraryManagerで定義されている
        //!@note 受信の前後でアボートされていたらABORT_PROCESSINGを返す
        //!
        internal int receive(ref string message)
        {
            // Same one-shot abort handling as send. The length from the four-argument receive is
            // thrown away, so callers get only the text and the error code.
            if (aborted == true)
            {
                aborted = false;
                return ABORT_PROCESSING;
            }

            int length = 0;
            int err = receive(ref message, ref length);

            // When an abort arrives during the receive, its error code is replaced by
            // ABORT_PROCESSING, whatever message now holds.
            if (aborted == true)
            {
                aborted = false;
                return ABORT_PROCESSING;
            }
            return err;
        }

        //
        //!@brief コマンドを送信して応答を受信する
        //!@param[in] string：コマンド
        //!@param[out] string：応答
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        internal int query(string command, ref string response)
        {
            int err = NO_ERROR;

            // If the send fails or is aborted, no receive is attempted and response keeps the
            // value the caller passed in.
            err = send(command);
            if (err != NO_ERROR)
            {
                return err;
            }

            err = receive(ref response);
            if (err != NO_ERROR)
            {
                return err;
            }
            return NO_ERROR;
        }

        //
        //!@brief サービスリクエストイネーブルレジスタを設定する
        //!@param[in] byte：レジスタの値
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        internal int sendServiceRequestEnableRegister(byte sre)
        {
            // The byte is written in decimal, so sre 32 sends "*SRE 32" and ese 0 below sends
            // "*ESE 0".
            return send("*SRE " + sre.ToString());
        }

        //
        //!@brief イベントステータスイネーブルレジスタを設定する
        //!@param[in] byte：レジスタの値
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        internal int sendEventStatusEnableRegister(byte ese)
        {
            return send("*ESE " + ese.ToString());
        }

        //
        //!@brief ステータスをクリアする
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        internal int sendClearStatus()
        {
            return send("*CLS");
        }

        //
        //!@brief オプションを取得する
        //!@param[out] string：オプション
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        protected virtual int recvOption(ref string option)
        {
            // Virtual so a derived instrument can read its options another way; this version
            // returns the raw *OPT? reply.
            return query("*OPT?", ref option);
        }

        //
        //!@brief IDNクエリの応答をそのまま取得する
        //!@param[out] string：応答
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        internal int recvIdentify(ref string response)
        {
            // Every recvIdentify overload ends here, so each call costs one *IDN? round trip.
            return query("*IDN?", ref response);
        }

        //
        //!@brief IDNクエリの応答を分割して取得する
        //!@param[out] string：ベンダー
        //!@param[out] string：モデル
        //!@param[out] string：シリアルナンバー
        //!@param[out] string：バージョン
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        internal int recvIdentify(ref string vendor, ref string model, ref string serialNumber, ref string version)
        {
            int err = NO_ERROR;
            string response = string.Empty;

            err = recvIdentify(ref response);
            if (err != NO_ERROR)
            {
                return err;
            }

            // Splits on the comma only, keeping empty fields and any spaces. A reply "V,M,S,1.0"
            // gives four items, one per eIdentify position.
            string[] items = response.Split(new char[] { Convert.ToChar(STRING_SPLITTER) });
            // Fewer than four fields, such as "V,M,S", is rejected. More than four is accepted and
            // items from the fifth on are dropped, so a version containing a comma keeps only its
            // first part.
            if (items.Length < Enum.GetValues(typeof(eIdentify)).Length)
            {
                // Here NOT_REGEX means the reply had too few fields; the four outputs are left
                // unchanged.
                return NOT_REGEX;
            }

            vendor = items[(int)eIdentify.VENDOR];
            model = items[(int)eIdentify.MODEL];
            serialNumber = items[(int)eIdentify.SERIAL_NUMBER];
            version = items[(int)eIdentify.VERSION];
            return NO_ERROR;
        }

        //
        //!@brief IDNクエリの応答からベンダー・モデル・シリアルナンバーを取得する
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        protected virtual int recvIdentify(ref string vendor, ref string model, ref string serialNumber)
        {
            // The version is read and discarded, so the four-field minimum still applies to
            // callers that do not need it.
            string version = string.Empty;
            return recvIdentify(ref vendor, ref model, ref serialNumber, ref version);
        }

        //
        //!@brief IDNクエリの応答からベンダー・モデルを取得する
        //!@return エラーコード：cLibraryManagerで定義されている
        //!
        internal int recvIdentify(ref string vendor, ref string model)
        {
            // Calls the three-field overload, which is virtual, so a derived override of it also
            // changes what this overload returns.
            string serialNumber = string.Empty;
            return recvIdentify(ref vendor, ref model, ref serialNumber);
        }

        //
        //!@brief 通信をアボートする
        //!
        public void abort()
        {
            // Only sets the flag, so a transfer already inside the base send or receive runs to
            // its end before the flag is seen. If nothing is in progress, the flag waits for the
            // next send or receive, clearAbort or close.
            aborted = true;
        }

        //
        //!@brief アボート状態をクリアする
        //!
        public void clearAbort()
        {
            // Drops a pending abort so the next send or receive runs normally. An operation that
            // already returned ABORT_PROCESSING has reset the flag itself.
            aborted = false;
        }
    }
}
