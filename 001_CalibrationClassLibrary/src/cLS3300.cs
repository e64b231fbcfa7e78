/*
 * Drives a reference power source made of up to three units by sending text commands, building on
 * the identity and session handling of cReferenceInstrument. Opening first runs the base identity
 * check. It then reads each unit's serial number and refuses the session when an enabled unit is
 * missing or carries a different serial from the configured one. Range selection walks lookup
 * tables from the smallest range up and picks the first range whose full scale covers the
 * requested level; for current, that range's unit count must also be available. Wiring, output
 * selection, the high-current path and the displayed image all depend on which units are marked
 * ignored, so setIgnored must be called before open and before outputs or ranges are chosen.
 */
using System;
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// 基準電力源クラス
    /// Reference Power Instrument
    /// </summary>
    public class cLS3300 : cReferenceInstrument
    {
        /// <summary>
        /// Passed to setDefinedModel in the constructor, so open fails with NOT_MATCHED_INSTRUMENT
        /// unless the connected model reads exactly this string.
        /// </summary>
        internal const string MODEL_LS3300 = "LS3300"; /**< 対応機種名 */
        ///<summary>USBプロダクトID</summary>
        private const ushort USB_PRODUCT_ID = 98; 

        /// <summary>シリアル番号が無接続だった場合のシリアル番号</summary>
        private const string DISCONNECTED_SERIAL_NUMBER = "<none>";


        /// <summary>
        /// コンディションレジスタのビット定義
        /// Condition Register Bit Definition
        /// </summary>
        private enum eConditionRegisterBit
        {
            /// <summary>
            /// Members are in bit order, so a member's position is its bit number in the condition
            /// register: SCV at position 4 matches COND_REG_SCV = 16 = 1 &lt;&lt; 4.
            /// </summary>
            OPS,
            SWP,
            OPE,
            DUMMY3,
            SCV,
            SCI,
            TRPV,
            TRPI,
            EXT,
            ANS,
            DUMMY10,
            DUMMY11,
            DUMMY12,
            DUMMY13,
            EMRS,
            DUMMY15
        }
        /// <summary>
        /// Bit weights of the condition register read by checkInstrumentCondition. Each is 1
        /// shifted by its bit number, from bit 4 (16) to bit 9 (512), so flags can be added into
        /// masks without overlapping.
        /// </summary>
        private const int COND_REG_SCV = 1 << (int)eConditionRegisterBit.SCV;  /* Source Cmpensation Voltage */
        private const int COND_REG_SCI = 1 << (int)eConditionRegisterBit.SCI;  /* Source Cmpensation Current */
        private const int COND_REG_TRPV = 1 << (int)eConditionRegisterBit.TRPV;  /* Voltage Tripped */
        private const int COND_REG_TRPI = 1 << (int)eConditionRegisterBit.TRPI;  /* Current Tripped */
        private const int COND_REG_EXT = 1 << (int)eConditionRegisterBit.EXT;  /* External */
        private const int COND_REG_ANS = 1 << (int)eConditionRegisterBit.ANS;  /* Not Correct Set */

        /// <summary>
        /// Wiring type sent by sendSourceCurrentRange whenever the requested current range is above
        /// 50 A, before the wiring priority picks the leading unit.
        /// </summary>
        private const string WIRING_TYPE_HI_CURRENT = "P1W2HC"; /**<直流/交流大電流単相2線出力時 の配線タイプ */

        /// <summary>
        /// Level ratio that initializeConfiguration sends for both voltage and current, passed as
        /// the exact text the instrument receives.
        /// </summary>
        private const string DEFAULT_RATIO = "100.000";     /* 初期化設定 定格の100％で出力<WR Std> */
        /// <summary>
        /// Both frequency limits are inclusive in isDefinedFrequency: 40.0 and 1200.0 are accepted,
        /// while 39.9 and 1200.1 are not.
        /// </summary>
        private const double MAX_FREQUENCY = 1200.0;        /*出力特性 e < f < g    40Hz ≦ f ≦ 1.2kHz    <WR Std p.1-5>*/
        private const double MIN_FREQUENCY = 40.0;          /*出力特性 e < f < g    40Hz ≦ f ≦ 1.2kHz    <WR Std p.1-5>*/
        private const string OSCILLATIOR_INTERNAL = "INT";  /* オシレータ 内部 */

        /// <summary>
        /// Order here is the index order seen through getEnabledRemoteInterface. Every entry is
        /// also a key in the four image tables below, which lets the image lookup index them
        /// directly once membership has been checked.
        /// </summary>
        private readonly eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE = {   /**< 接続可能なリモートインターフェースの一覧 */
            eRemoteInterface.USBTMC,
            eRemoteInterface.GPIB,
            eRemoteInterface.VXI11
        };

        /// <summary>
        /// One of the four image tables is chosen by how many units are enabled and which one is
        /// ignored; the selection rule is in convertRemoteInterface2ImageFileName.
        /// </summary>
        private readonly Dictionary<eRemoteInterface, string> _1P2W_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE =　/**< ユニットが1台の場合のリモートインターフェース種別と表示画像ファイル名の対応表 */
            new Dictionary<eRemoteInterface, string>()
            {
                {eRemoteInterface.USBTMC, "LS3300_1P2W_USB.png"},
                {eRemoteInterface.GPIB, "LS3300_1P2W_GPIB.png"},
                {eRemoteInterface.VXI11, "LS3300_1P2W_ETHERNET.png"}
            };
        private readonly Dictionary<eRemoteInterface, string> _3P3W_UNIT2_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = /**< ユニットが3台のうち2台目が無効の場合のリモートインターフェース種別と表示画像ファイル名の対応表 */
            new Dictionary<eRemoteInterface, string>()
            {
                {eRemoteInterface.USBTMC, "LS3300_3P3W2_USB.png"},
                {eRemoteInterface.GPIB, "LS3300_3P3W2_GPIB.png"},
                {eRemoteInterface.VXI11, "LS3300_3P3W2_ETHERNET.png"}
            };
        private readonly Dictionary<eRemoteInterface, string> _3P3W_UNIT3_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = /**< ユニットが3台のうち3台目が無効の場合のリモートインターフェース種別と表示画像ファイル名の対応表 */
            new Dictionary<eRemoteInterface, string>()
            {
                {eRemoteInterface.USBTMC, "LS3300_3P3W3_USB.png"},
                {eRemoteInterface.GPIB, "LS3300_3P3W3_GPIB.png"},
                {eRemoteInterface.VXI11, "LS3300_3P3W3_ETHERNET.png"}
            };
        private readonly Dictionary<eRemoteInterface, string> _3P4W_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = /**< ユニットが3台の場合のリモートインターフェース種別と表示画像ファイル名の対応表 */
            new Dictionary<eRemoteInterface, string>()
            {
                {eRemoteInterface.USBTMC, "LS3300_3P4W_USB.png"},
                {eRemoteInterface.GPIB, "LS3300_3P4W_GPIB.png"},
                {eRemoteInterface.VXI11, "LS3300_3P4W_ETHERNET.png"}
            };

        /// <summary>
        /// Token sent after :WIR:TYPE; for all four wiring types the text equals the enum member
        /// name.
        /// </summary>
        private readonly Dictionary<eWiringType, string> WIRING_CONVERT_TABLE = /**< 配線タイプ変換テーブル */
            new Dictionary<eWiringType, string>()
            {
                {eWiringType.P1W2, "P1W2"},
                {eWiringType.P1W3, "P1W3"},
                {eWiringType.P3W3, "P3W3"},
                {eWiringType.P3W4, "P3W4"}
            };
        /// <summary>
        /// Number of units each wiring type drives. selectOutput enables all three units for 3, one
        /// extra unit at the priority index for 2, and only unit 1 for 1.
        /// </summary>
        private readonly Dictionary<eWiringType, int> FUNCTION_2_PHASE_TABLE = /**< 配線タイプと相数の対応表 */
            new Dictionary<eWiringType, int>()
            {
                {eWiringType.P1W2,1},
                {eWiringType.P1W3,2},
                {eWiringType.P3W3,2},
                {eWiringType.P3W4,3}
            };
        /// <summary>
        /// Members must stay in ascending order. The range search iterates Enum.GetValues, which
        /// yields members in underlying-value order, and stops at the first fit, so reordering
        /// would make it pick a larger range than needed.
        /// </summary>
        private enum eVoltageRange
        {
            ____1_V,
            ___10_V,
            ___30_V,
            __100_V,
            __300_V,
            _1000_V
        }
        /// <summary>
        /// Nominal range value handed back to callers. Each member needs an entry here and in the
        /// full-scale table, or the search throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<eVoltageRange, double> VOLTAGE_RANGE_CONVERTER = new Dictionary<eVoltageRange, double>() /**< 電圧表示レンジ換算テーブル */
            {
                {eVoltageRange.____1_V, 1.0 },
                {eVoltageRange.___10_V, 10.0 },
                {eVoltageRange.___30_V, 30.0 },
                {eVoltageRange.__100_V, 100.0 },
                {eVoltageRange.__300_V, 300.0 },
                {eVoltageRange._1000_V, 1000.0 }
            };
        /// <summary>
        /// Highest level each range can produce, 120% of its nominal value. A 105 V request fails
        /// the 36.0 limit of the 30 V range and fits the 120.0 limit, so the 100 V range is chosen.
        /// </summary>
        private readonly Dictionary<eVoltageRange, double> VOLTAGE_RANGE_2_FULL_SCALE_TABLE = /**< 電圧表示レンジからフルスケール値を得る参照テーブル */
            new Dictionary<eVoltageRange, double>()
            {
                {eVoltageRange.____1_V, 1.2 },
                {eVoltageRange.___10_V, 12.0 },
                {eVoltageRange.___30_V, 36.0 },
                {eVoltageRange.__100_V, 120.0 },
                {eVoltageRange.__300_V, 360.0 },
                {eVoltageRange._1000_V, 1200.0 }
            };

        /// <summary>
        /// The same ascending-order rule as eVoltageRange applies, because current ranges are also
        /// tried from smallest to largest.
        /// </summary>
        private enum eCurrentRange
        {
            ___30mA,
            __100mA,
            ____1_A,
            ___10_A,
            ___50_A,
            __100_A,
            __150_A
        }
        private readonly Dictionary<eCurrentRange, double> CURRENT_RANGE_CONVERTER = new Dictionary<eCurrentRange, double>() /**< 電流表示レンジ換算テーブル */
            {
                {eCurrentRange.___30mA, 0.030 },
                {eCurrentRange.__100mA, 0.100 },
                {eCurrentRange.____1_A, 1.000 },
                {eCurrentRange.___10_A, 10.00 },
                {eCurrentRange.___50_A, 50.00 },
                {eCurrentRange.__100_A, 100.0 },
                {eCurrentRange.__150_A, 150.0 }
            };
        /// <summary>
        /// Again 120% of nominal, so the 50 A range covers levels up to 60 A and the 150 A range
        /// covers up to 180 A.
        /// </summary>
        private readonly Dictionary<eCurrentRange, double> CURRENT_RANGE_2_FULL_SCALE_TABLE = /**< 電流表示レンジからフルスケール値を得る参照テーブル */
            new Dictionary<eCurrentRange, double>()
            {
                {eCurrentRange.___30mA, 0.036 },
                {eCurrentRange.__100mA, 0.120 },
                {eCurrentRange.____1_A, 1.20 },
                {eCurrentRange.___10_A, 12.0 },
                {eCurrentRange.___50_A, 60.0 },
                {eCurrentRange.__100_A, 120.0 },
                {eCurrentRange.__150_A, 180.0 }
            };
        /// <summary>
        /// Minimum number of enabled units each range needs. The 100 A range needs two units and
        /// the 150 A range needs three, so with one unit the search reaches at most the 50 A range.
        /// </summary>
        private readonly Dictionary<eCurrentRange, int> CURRENT_RANGE_2_UNIT_TABLE = /**< 電流表示レンジからユニット台数の仕様を得る参照テーブル */
            new Dictionary<eCurrentRange, int>()
            {
                {eCurrentRange.___30mA, 1 },
                {eCurrentRange.__100mA, 1 },
                {eCurrentRange.____1_A, 1 },
                {eCurrentRange.___10_A, 1 },
                {eCurrentRange.___50_A, 1 },
                {eCurrentRange.__100_A, 2 },
                {eCurrentRange.__150_A, 3 }
            };

        /// <summary>
        /// Ranges for the AUX sensor input, tried in declaration order like the voltage and current
        /// ranges.
        /// </summary>
        private enum eSensorRange
        {
            __500mV,
            ____5_V
        }
        private readonly Dictionary<eSensorRange, double> SENSOR_RANGE_CONVERTER = new Dictionary<eSensorRange, double>()  /**< AUXレンジ換算テーブル */
            {
                {eSensorRange.__500mV, 0.5 },
                {eSensorRange.____5_V, 5.0 }
            };
        /// <summary>
        /// 120% limits again: a 0.55 V request fits 0.6 and selects the 0.5 range, while 0.7 V
        /// moves on to the 5 V range.
        /// </summary>
        private readonly Dictionary<eSensorRange, double> SENSOR_RANGE_2_FULL_SCALE_TABLE = /**< AUX表示レンジからフルスケール値を得る参照テーブル */
            new Dictionary<eSensorRange, double>()
            {
                {eSensorRange.__500mV, 0.6 },
                {eSensorRange.____5_V, 6.0 }
            };

        /// <summary>
        /// Text sent after :SOUR:PFAC:POL; both ePFDirection members have an entry, so the lookup
        /// cannot miss.
        /// </summary>
        private readonly Dictionary<ePFDirection, string> PF_DIRECTION_CONVERTER = /**< 力率の位相差の符号変換テーブル */
            new Dictionary<ePFDirection, string>()
            {
                {ePFDirection.LAG, "LAG"},
                {ePFDirection.LEAD, "LEAD"}
            };

        /// <summary>
        /// Registers the USB product ID that filters the USB search and the model string checked on
        /// open. It also marks AC as the only output type, so getAcDc returns 2.
        /// </summary>
        public cLS3300()
        {
            setUsbProductId(USB_PRODUCT_ID);
            setDefinedModel(MODEL_LS3300);
            setAcDc(eAcDc.AC, true);
        }

        /// <summary>
        /// Command suffixes number units from 1 while the arrays index from 0, so index 0 becomes
        /// UNIT1 or NUMB1.
        /// </summary>
        private int convertIndex2UnitNumber(int index)
        {
            return index + 1;
        }


        /// <summary>
        /// Returns an empty name for interfaces outside ENABLED_REMOTE_INTERFACE_TABLE. Otherwise
        /// it returns the picture that matches the set of enabled units.
        /// </summary>
        protected override string convertRemoteInterface2ImageFileName(eRemoteInterface i)
        {
            if (Array.IndexOf(ENABLED_REMOTE_INTERFACE_TABLE, i) < 0)
            {
                return string.Empty;
            }

            // Counts the units not marked ignored; the count, together with which index is
            // ignored, chooses the table.
            int count = 0;
            for (int n = 0; n < getMaxUnit(); n++)
            {
                if (!isIgnored(n))
                {
                    count++;
                }
            }

            // Example: ignored flags {false, false, true} give a count of 2 with isIgnored(2)
            // true, so the 3P3W2 table is used, and {false, true, false} gives the 3P3W3 table.
            // One enabled unit, no enabled unit, or two units with index 0 ignored all fall
            // through to 1P2W.
            if (count == 3)
            {
                return _3P4W_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            }
            else if (count == 2 && isIgnored(2))
            {
                return _3P3W_UNIT2_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            }
            else if (count == 2 && isIgnored(1))
            {
                return _3P3W_UNIT3_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            }
            else
            {
                return _1P2W_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            }
        }

        /// <summary>
        /// Negative levels are rejected outright. Otherwise the first range whose full scale is at
        /// or above the level wins and its nominal value is written to range. Example: 12.5 V
        /// exceeds 12.0 and fits 36.0, so range becomes 30.0; 1300 V exceeds every limit, so the
        /// method returns false and leaves range unchanged.
        /// </summary>
        internal override bool convertVoltageLevel2VoltageRange(double levelValue, ref double range)
        {
            if (levelValue < 0.0)
            {
                return false;
            }

            foreach (eVoltageRange i in Enum.GetValues(typeof(eVoltageRange)))
            {
                if (levelValue <= VOLTAGE_RANGE_2_FULL_SCALE_TABLE[i])
                {
                    range = VOLTAGE_RANGE_CONVERTER[i];
                    return true;
                }
            }

            return false;
        }

        internal override bool convertCurrentLevel2CurrentRange(double levelValue, ref double range)
        {
            if (levelValue < 0.0)
            {
                return false;
            }

            // Counts enabled units so that ranges needing more units than are enabled are skipped.
            int unit = 0;
            for (int n = 0; n < getMaxUnit(); n++)
            {
                if (!isIgnored(n))
                {
                    unit++;
                }
            }

            // Example with one enabled unit: 55 A fits the 60.0 limit of the 50 A range and
            // returns 50.0. A 70 A request passes the level limit of the 100 A range but needs two
            // units, and the 150 A range needs three, so the method returns false. With two
            // enabled units, the same 70 A request returns 100.0.
            foreach (eCurrentRange i in Enum.GetValues(typeof(eCurrentRange)))
            {
                if (levelValue <= CURRENT_RANGE_2_FULL_SCALE_TABLE[i] && unit >= CURRENT_RANGE_2_UNIT_TABLE[i])
                {
                    range = CURRENT_RANGE_CONVERTER[i];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The same smallest-first search over the two AUX ranges; levels above 6.0 return false.
        /// </summary>
        internal override bool convertSensorLevel2SensorRange(double levelValue, ref double range)
        {
            if (levelValue < 0.0)
            {
                return false;
            }

            foreach (eSensorRange i in Enum.GetValues(typeof(eSensorRange)))
            {
                if (levelValue <= SENSOR_RANGE_2_FULL_SCALE_TABLE[i])
                {
                    range = SENSOR_RANGE_CONVERTER[i];
                    return true;
                }
            }

            return false;
        }

        internal override bool isDefinedFrequency(double frequency)
        {
            if (frequency < MIN_FREQUENCY || MAX_FREQUENCY < frequency)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Both methods report the fixed table, so index must be 0 to 2 or the array access throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override int getEnabledRemoteInterfaceCount()
        {
            return ENABLED_REMOTE_INTERFACE_TABLE.Length;
        }

        public override eRemoteInterface getEnabledRemoteInterface(int index)
        {
            return ENABLED_REMOTE_INTERFACE_TABLE[index];
        }
        /// <summary>
        /// These three methods forward to cReferenceInstrument, whose versions filter the USB list
        /// by vendor and product ID.
        /// </summary>
        public override int searchUsbInstrument()
        {
            return base.searchUsbInstrument();
        }

        public override int getUsbSerialNumberCount()
        {
            return base.getUsbSerialNumberCount();
        }
        public override string getUsbSerialNumber(int index)
        {
            return base.getUsbSerialNumber(index);
        }

        /// <summary>
        /// The base open checks vendor, model and the master serial first. This override then asks
        /// every unit for its serial and checks each enabled unit against its configured serial.
        /// </summary>
        public override int open()
        {
            int returnValue = 0;

            returnValue = base.open(); // 初期化処理を実行
            if (returnValue != 0)
            {
                return returnValue;
            }

            // Sent before the per-unit queries below, whose responses are used directly as serial
            // strings; initializeConfiguration sends the same command again.
            returnValue = sendCommandHeader(0);
            if (returnValue != 0)
            {
                return returnValue;
            }

            // Reads every unit, enabled or not, so isConnected reflects every slot. This also
            // replaces the master serial stored by the base open with the unit 1 answer.
            for (int n = 0; n < getMaxUnit(); n++)
            {
                string serial = string.Empty;
                returnValue = recvSystemInstrumentNumber(n, ref serial);
                if (returnValue != 0)
                {
                    return returnValue;
                }
                if (serial == DISCONNECTED_SERIAL_NUMBER)
                {
                    serial = string.Empty;
                }
                setConnectedSerialNumber(n, serial);
            }

            // Only enabled units are checked. A missing unit returns NOT_OPENED, a configured
            // serial that differs returns NOT_MATCHED_INSTRUMENT, and an empty configured serial
            // accepts whatever unit is connected; ignored units may be absent or mismatched.
            for (int n = 0; n < getMaxUnit(); n++)
            {
                string connectionSerial = getConnectedSerialNumber(n);
                string definedSerial = getDefinedSerialNumber(n);

                // 有効にしている場合にシリアル番号が一致しているかチェック
                if (!isIgnored(n))
                {
                    if (connectionSerial == string.Empty)
                    {
                        return NOT_OPENED; /* 未接続 */
                    }
                    else if (definedSerial != string.Empty && definedSerial != connectionSerial)
                    {
                        return NOT_MATCHED_INSTRUMENT;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Example: index 1 sends :SYST:INST:NUMB2?, and the reply has its double quotes removed
        /// before it is stored. On a query error serialNumber is left untouched.
        /// </summary>
        private int recvSystemInstrumentNumber(int index, ref string serialNumber)
        {
            int returnValue = 0;

            string response = string.Empty;
            returnValue = query(":SYST:INST:NUMB" + convertIndex2UnitNumber(index).ToString() + "?", ref response);
            if (returnValue != 0)
            {
                return returnValue;
            }

            serialNumber = response.Replace("\"", "");
            return 0;
        }

        /// <summary>
        /// Clears the unit serials before the base close, so they are empty even if the base close
        /// fails and returns early.
        /// </summary>
        public override int close()
        {
            for (int n = 0; n < getMaxUnit(); n++)
            {
                setConnectedSerialNumber(n, string.Empty);
            }

            return base.close();
        }

        /// <summary>
        /// Sends the header setting, the 100% voltage and current ratios and the internal
        /// oscillator, in that order. It stops at the first non-zero result and returns it.
        /// </summary>
        public override int initializeConfiguration()
        {
            int returnValue = 0;

            returnValue = sendCommandHeader(0);
            if (returnValue != 0)
            {
                return returnValue;
            }

            returnValue = sendSourceVoltageLevelRatio(DEFAULT_RATIO);
            if (returnValue != 0)
            {
                return returnValue;
            }

            returnValue = sendSourceCurrentLevelRatio(DEFAULT_RATIO);
            if (returnValue != 0)
            {
                return returnValue;
            }

            returnValue = sendSourceOscilatorSource(OSCILLATIOR_INTERNAL);
            if (returnValue != 0)
            {
                return returnValue;
            }

            return 0;
        }

        private int sendCommandHeader(int value)
        {
            return send(":COMM:HEAD " + value.ToString());
        }

        /// <summary>
        /// 信号の出力先を選択
        /// Select Signal
        /// </summary>
        /// <param name="function"></param>
        /// <param name="external"></param>
        /// <returns></returns>
        internal override int selectOutput(eFunction function, bool external)
        {
            int returnValue = 0;

            // Wiring is always set to single-phase two-wire here, whatever the function.
            returnValue = sendWiringType(WIRING_CONVERT_TABLE[eWiringType.P1W2]);　/* 電圧出力：1P2W */
            if (returnValue != 0)
            {
                return returnValue;
            }

            // Convert.ToInt32 turns each comparison into 1 or 0. On unit 1, voltage output is
            // therefore switched on for VOLTAGE and current output for CURRENT, with the other one
            // switched off.
            returnValue = sendOutputSelectVoltage(0, Convert.ToInt32(function==eFunction.VOLTAGE));
            if (returnValue != 0)
            {
                return returnValue;
            }
            returnValue = sendOutputSelectCurrent(0, Convert.ToInt32(function== eFunction.CURRENT));
            if (returnValue != 0)
            {
                return returnValue;
            }

            return 0;
        }

        /// <summary>
        /// 配線を選択
        /// Select Path
        /// </summary>
        /// <param name="type"></param>
        /// <param name="priorityIndex"></param>
        /// <returns></returns>
        internal override int selectOutput(eWiringType type, int priorityIndex)
        {
            // Sets the wiring type, then the priority unit, then switches on voltage and current
            // output on unit 1 before adding further units by phase count.
            int returnValue = 0;

            // 配線タイプの選択
            returnValue = sendWiringType(WIRING_CONVERT_TABLE[type]);
            if (returnValue != 0)
            {
                return returnValue;
            }

            // 配線優先順位の選択
            returnValue = sendWiringPriority(priorityIndex);
            if (returnValue != 0)
            {
                return returnValue;
            }

            // 電圧と電流の発生先の指定：UNIT1に接続
            returnValue = sendOutputSelectVoltage(0, 1);
            returnValue = sendOutputSelectCurrent(0, 1);
            
            // Three-phase four-wire also enables units 2 and 3, while two-unit types enable the
            // unit at priorityIndex. Example: P3W3 with priorityIndex 2 sends :WIR:PRI UNIT3 and
            // enables UNIT1 and UNIT3. The value returned is that of the last send.
            if (FUNCTION_2_PHASE_TABLE[type] > 2)
            {
                returnValue = sendOutputSelectVoltage(1, 1);
                returnValue = sendOutputSelectCurrent(1, 1);
                returnValue = sendOutputSelectVoltage(2, 1);
                returnValue = sendOutputSelectCurrent(2, 1);
            } 
            else if (FUNCTION_2_PHASE_TABLE[type] > 1)
            {
                returnValue = sendOutputSelectVoltage(priorityIndex, 1);
                returnValue = sendOutputSelectCurrent(priorityIndex, 1);
            }

            return returnValue;
        }

        private int sendWiringType(string type)
        {
            return send(":WIR:TYPE " + type);
        }

        /// <summary>
        /// 配線優先順位
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private int sendWiringPriority(int index)
        {
            // Example: index 0 sends :WIR:PRI UNIT1, and index 2 sends :WIR:PRI UNIT3.
            return send(":WIR:PRI UNIT" + convertIndex2UnitNumber(index).ToString()); /* 優先順位 指定ユニットはPhase1*/
        }

        private int sendOutputSelectVoltage(int index, int value)
        {
            // Example: index 2 with value 1 sends :OUTP:SELE:VOLT3 1.
            return send(":OUTP:SELE:VOLT" + convertIndex2UnitNumber(index).ToString() + " " + value.ToString()); /* 電圧発生先 */
        }

        private int sendOutputSelectCurrent(int index, int value)
        {
            return send(":OUTP:SELE:CURR" + convertIndex2UnitNumber(index).ToString() + " " + value.ToString()); /* 電流発生先 */
        }

        internal override int checkInstrumentCondition(ref bool isUnstable, ref bool isNotCorrectedConfig, ref bool isVoltageTripped, ref bool isCurrentTripped)
        {
            int returnValue = 0;

            // The register is read once and all four flags are derived from that single value. On
            // a read error the method returns early and the ref flags keep whatever the caller
            // passed in.
            int value = 0;              /* コンディションレジスター 値の変数 */

            /* レジスタ値取得 */
            returnValue = recvStatusCondition(ref value);
            if (returnValue != 0)
            {
                return returnValue;
            }

            /* 各ビットの判定 */
            isUnstable = (value & (COND_REG_SCV + COND_REG_SCI)) != 0;          /* Bit 4,5:Source Cmpensation 電圧/電流*/
            // Either bit in a mask is enough to set its flag. Example: a register value of 528
            // (512 + 16) sets isUnstable through SCV and isNotCorrectedConfig through ANS, and
            // leaves both trip flags false.
            isNotCorrectedConfig = (value & (COND_REG_ANS + COND_REG_EXT)) != 0;/* Bit 9:Not Correct Set Bit 8:External */
            isVoltageTripped = (value & COND_REG_TRPV) != 0;                    /* Bit 6:Voltage Tripped */
            isCurrentTripped = (value & COND_REG_TRPI) != 0;                    /* Bit 7:Current Tripped */

            return 0;
        }
        private int recvStatusCondition(ref int condition)
        {
            int returnValue = 0;

            string response = string.Empty;
            returnValue = query(":STAT:COND?", ref response);
            if (returnValue != 0)
            {
                return returnValue;
            }

            // The reply must be a plain integer, because int.Parse throws FormatException
            // otherwise instead of returning an error code.
            condition = int.Parse(response);
            return 0;
        }

        /// <summary>
        /// 電圧のレンジを送信
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        internal override int sendSourceVoltageRange(string range)
        {
            return send(":SOUR:VOLT:RANG " + range);
        }

        /// <summary>
        /// 電圧値を送信
        /// </summary>
        /// <param name="levelValue"></param>
        /// <returns></returns>
        internal override int sendSourceVoltageLevelValue(string levelValue)
        {
            return send(":SOUR:VOLT:LEV:VAL " + levelValue);
        }

        private int sendSourceVoltageLevelRatio(string levelRatio)
        {
            return send(":SOUR:VOLT:LEV:RAT " + levelRatio);
        }

        /// <summary>
        /// 電流のレンジを送信
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        internal override int sendSourceCurrentRange(string range)
        {
            double value = 0.0;
            // A range that cannot be parsed returns INTERNAL_ERROR without sending anything.
            if (!double.TryParse(range, out value))
            {
                return INTERNAL_ERROR; /* 変換エラー */
            }

            // Above 50 A the high-current wiring is set first and then the priority is chosen.
            // Above 100 A the priority is UNIT3 (index 2); at exactly 100 A it is UNIT3 when index
            // 1 is ignored and UNIT2 otherwise. Ranges of 50 A and below are sent without touching
            // the wiring.
            if (value > CURRENT_RANGE_CONVERTER[eCurrentRange.___50_A])
            {
                int returnValue = sendWiringType(WIRING_TYPE_HI_CURRENT);
                if (returnValue != 0)
                {
                    return returnValue;
                }
                if (value > CURRENT_RANGE_CONVERTER[eCurrentRange.__100_A])
                {
                    returnValue = sendWiringPriority(2);
                }
                else if (isIgnored(1))
                {
                    returnValue = sendWiringPriority(2);
                }
                else
                {
                    returnValue = sendWiringPriority(1);
                }
                if (returnValue != 0)
                {
                    return returnValue;
                }
            }
            // The range text is sent as the caller gave it, not the parsed value.
            return send(":SOUR:CURR:RANG " + range);
        }

        internal override int sendSourceCurrentLevelValue(string levelValue)
        {
            return send(":SOUR:CURR:LEV:VAL " + levelValue);
        }

        internal override int sendSourceSensorRange(string range)
        {
            // The sensor range uses the current range command with an AUX prefix, for example
            // :SOUR:CURR:RANG AUX,0.5.
            return send(":SOUR:CURR:RANG AUX," + range);
        }

        internal override int sendSourceSensorLevelValue(string levelValue)
        {
            // Sensor levels are sent with the current level command.
            return sendSourceCurrentLevelValue(levelValue);
        }

        private int sendSourceCurrentLevelRatio(string levelRatio)
        {
            return send(":SOUR:CURR:LEV:RAT " + levelRatio);
        }

        private int sendSourceOscilatorSource(string source)
        {
            return send(":OSC:SOUR " + source);
        }

        internal override int sendOscillatorFrequency(string frequency)
        {
            return send(":OSC:FREQ " + frequency);
        }

        internal override int sendSourcePFactorDirection(ePFDirection direction)
        {
            return send(":SOUR:PFAC:POL " + PF_DIRECTION_CONVERTER[direction]);
        }

        internal override int sendSourcePFactorValue(string value)
        {
            return send(":SOUR:PFAC:VAL " + value);
        }

        internal override int sendOutputState(string state)
        {
            return send(":OUTP:STAT " + state);
        }
    }
}
