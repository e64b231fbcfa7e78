/*
 * Drives a WT500-series power meter on top of cWTSeries. Lookup tables answer whether a model,
 * element, range, sampling rate or sensor setting is accepted. Command methods build text commands
 * for the inherited send and query. open turns command headers off and stores the serial number;
 * initializeConfiguration then resets integration, holds, rate, output format, crest factor and a
 * status filter in a fixed order. Measurement selection assigns numeric item 1, queryInputValue
 * reads it back as raw text, and recvUpdated tests bit 0 of the extended event register. Each
 * multi-step method stops at the first nonzero result code and returns it.
 */
using System;
using System.Collections.Generic;
using CalibrationClassLibrary;

namespace CalibrationClassLibrary
{
    public class cWT500 : cWTSeries
    {
        #region 列挙子

        /// <summary>
        /// Member order is the bit position in the status register value: UPD is bit 0, OVR1 is bit
        /// 8 and POV is bit 15. The dummy entries fill the gap positions so that later names keep
        /// their place.
        /// </summary>
        private enum eConditionRegisterBit
        {
            UPD,
            ITG,
            ITM,
            STR,
            FOV,
            dummy05,
            ACS,
            dummy07,
            OVR1,
            OVR2,
            OVR3,
            dummy11,
            dummy12,
            dummy13,
            dummy14,
            POV
        }

        /// <summary>
        /// Each member maps to its value in amperes through CURRENT_RANGE_CONVERTER, so __500mA
        /// maps to 0.5 and ___40_A to 40.
        /// </summary>
        protected enum eCurrentRange                { __500mA, ____1_A, ____2_A, ____5_A,
                                                     ___10_A, ___20_A, ___40_A };

        /// <summary>
        /// SENSOR_RANGE_CONVERTER gives each member a value from 0.05 to 10, and
        /// isDefinedSensorRange compares requested ranges against those values.
        /// </summary>
        private enum eSensorRange { ___50mV, __100mV, __200mV, __500mV
                                   , ____1_V, ____2_V, ____5_V, ___10_V };
        /// <summary>
        /// isDefinedVoltageRange walks every member and compares the requested range with its
        /// VOLTAGE_RANGE_CONVERTER value.
        /// </summary>
        private enum eVoltageRange {  ___15_V,  ___30_V,  ___60_V, __100_V,
                                     __150_V, __300_V, __600_V, _1000_V };
        #endregion

        #region フィールド

        /// <summary>
        /// Series name returned by getDefinedSeries.
        /// </summary>
        internal const  string  SERIES_WT500                = "WT500";
        internal const string MODEL_760201 = "760201";
        internal const string MODEL_760202 = "760202";
        internal const string MODEL_760203 = "760203";
        internal const string MODEL_WT500 = "WT500";
        /// <summary>
        /// Upper bounds for the isMaximumAllowable checks. The voltage and current values are
        /// absolute limits, while the sensor value is a multiple of the selected range.
        /// </summary>
        private     const   double  MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL     = 1000;
        private     const   double  MAXIMUM_ALLOWABLE_CURRENT_LEVEL     = 45;
        private     const   double  MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES= 5;
        /// <summary>
        /// Inclusive bounds for isDefinedSensorRatio; ratios outside them are rejected.
        /// </summary>
        private     const   double  MAX_SENSOR_RATIO    = 99.9999999;
        private     const   double  MIN_SENSOR_RATIO    = 0.0000001;
        private     const   string  OPTION_EXTERNAL     = "EX";
        /// <summary>
        /// isDefinedSensorRange and isDefinedExternalOption search the option text for these as
        /// substrings, so any option text containing EX1, EX2 or EX3 anywhere counts as having the
        /// external input.
        /// </summary>
        private     const   string  OPTION_EXTERNAL1    = "EX1";
        private     const   string  OPTION_EXTERNAL2    = "EX2";
        private     const   string  OPTION_EXTERNAL3    = "EX3";
        /// <summary>
        /// Used by initializeFormat to select ASCII numeric output.
        /// </summary>
        private     const   string  DATA_FORMAT_TYPE_ASCII = "ASC";
        /// <summary>
        /// Numeric item slot used both for the item count sent by initializeFormat and for the item
        /// that selectMeasurementElement and selectMeasurementSigma assign, so the single
        /// configured item is the one those methods fill.
        /// </summary>
        private     const   int     DATA_INDEX          = 1;
        private     const   int     DATA_RESOLUTION     = 5;               // 最大桁数[桁]
        private     const   int     CONDITION_REGISTER_UPD  = 1;      // 更新が完了したか

        readonly Dictionary<string, string> MODEL_CONVERTER
                = new Dictionary<string, string> { { MODEL_760201, MODEL_WT500 }, { MODEL_760202, MODEL_WT500 }, { MODEL_760203, MODEL_WT500 } };


        /// <summary>
        /// The order defines the indices served by getEnabledRemoteInterface; an index outside 0 to
        /// 3 throws IndexOutOfRangeException.
        /// </summary>
        readonly cInstrument.eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE
                        = { cInstrument.eRemoteInterface.NONE, cInstrument.eRemoteInterface.USBTMC
                          , cInstrument.eRemoteInterface.GPIB , cInstrument.eRemoteInterface.VXI11
                          };

        /// <summary>
        /// convertRemoteInterface2ImageFileName indexes this table directly, so an interface not
        /// listed here throws KeyNotFoundException.
        /// </summary>
        protected readonly Dictionary<cInstrument.eRemoteInterface, string>
            WT500_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE
                    = new Dictionary<cInstrument.eRemoteInterface, string>
                      { { cInstrument.eRemoteInterface.NONE,    "WT500_NONE.png"    }
                      , { cInstrument.eRemoteInterface.USBTMC,  "WT500_USB.png"    }
                      , { cInstrument.eRemoteInterface.GPIB,    "WT500_GPIB.png"    }
                      , { cInstrument.eRemoteInterface.VXI11,   "WT500_ETHERNET.png"   }
                      };

        /// <summary>
        /// Number of input elements per model code; makeWiringParameter uses it to pad the wiring
        /// string to one entry per element.
        /// </summary>
        private readonly Dictionary<string, int> MODEL_2_ELEMENT_DEFINED_TABLE = new Dictionary<string, int>{
            {MODEL_760201,1},{MODEL_760202,2},{MODEL_760203,3}
        };
        /// <summary>
        /// isDefinedElement picks one of these three tables by element number. Together they mark
        /// element 1 on every model, element 2 on 760202 and 760203, and element 3 only on 760203.
        /// </summary>
        private readonly Dictionary<string, bool> MODEL_2_UNIT1_DEFINED_TABLE = new Dictionary<string, bool> { 
            { MODEL_760201, true }, { MODEL_760202, true }, { MODEL_760203, true } 
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT2_DEFINED_TABLE = new Dictionary<string, bool> {
            { MODEL_760201, false }, { MODEL_760202, true }, { MODEL_760203, true }
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT3_DEFINED_TABLE = new Dictionary<string, bool>
        {
            { MODEL_760201, false }, { MODEL_760202, false }, { MODEL_760203, true }
        };

        /// <summary>
        /// The sigma element is reported only for the two models with more than one element.
        /// </summary>
        private readonly Dictionary<string, bool> MODEL_2_SIGMA_DEFINED_TABLE = new Dictionary<string, bool>
        {
            { MODEL_760201, false }, { MODEL_760202, true }, { MODEL_760203, true }
        };

        /// <summary>
        /// Number of elements each wiring type occupies. NONE has no entry; it is never looked up
        /// because selectWiring skips NONE before calling makeWiringParameter.
        /// </summary>
        internal readonly Dictionary<cTargetInstrument.eWiringType, int>
                WIRING_2_CONNECTING_UNIT_COUNT_TABLE = new Dictionary<cTargetInstrument.eWiringType, int>
        {
            { cTargetInstrument.eWiringType.P1W2, 1},
            { cTargetInstrument.eWiringType.P1W3, 2},
            { cTargetInstrument.eWiringType.P3W3, 2},
            { cTargetInstrument.eWiringType.P3W4, 3},
        };
        /// <summary>
        /// Rates that isDefinedSamplingRate accepts, matched through isAllowableError rather than
        /// exact equality.
        /// </summary>
        private readonly double []
            DEFINED_SAMPLING_RATE_TABLE = new double []{ 0.1, 0.2, 0.5, 1, 2, 5};



        /// <summary>
        /// isDefinedVoltageRange looks up every eVoltageRange member here, so each member needs an
        /// entry or the lookup throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary< eVoltageRange, double>
            VOLTAGE_RANGE_CONVERTER = new Dictionary<eVoltageRange, double>
            {
                { eVoltageRange.___15_V,    15 },
                { eVoltageRange.___30_V,    30 },
                { eVoltageRange.___60_V,    60 },
                { eVoltageRange.__100_V,   100 },
                { eVoltageRange.__150_V,   150 },
                { eVoltageRange.__300_V,   300 },
                { eVoltageRange.__600_V,   600 },
                { eVoltageRange._1000_V,  1000 },
            };

        /// <summary>
        /// isDefinedCurrentRange reads the amperes value here for every member of
        /// enabledCurrentRangeForWT500.
        /// </summary>
        protected readonly Dictionary<eCurrentRange, double>
            CURRENT_RANGE_CONVERTER = new Dictionary<eCurrentRange, double>
            {
                { eCurrentRange.__500mA,    0.5 },
                { eCurrentRange.____1_A,  1.0   },
                { eCurrentRange.____2_A,  2.0   },
                { eCurrentRange.____5_A,  5.0   },
                { eCurrentRange.___10_A, 10.0   },
                { eCurrentRange.___20_A, 20.0   },
                { eCurrentRange.___40_A, 40.0   }
            };

        /// <summary>
        /// isDefinedCurrentRange checks only the members listed here; at present the list holds
        /// every eCurrentRange value.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeForWT500 
            = {eCurrentRange.__500mA, eCurrentRange.____1_A, eCurrentRange.____2_A, eCurrentRange.____5_A,
                eCurrentRange.___10_A,eCurrentRange.___20_A, eCurrentRange.___40_A };

        /// <summary>
        /// Looked up by isDefinedSensorRange for each member of ENABLED_SENSOR_RANGE_EX.
        /// </summary>
        private readonly Dictionary< eSensorRange, double>
            SENSOR_RANGE_CONVERTER = new Dictionary<eSensorRange, double>
            {
                { eSensorRange.___50mV,   0.05 },
                { eSensorRange.__100mV,   0.1 },
                { eSensorRange.__200mV,   0.2 },
                { eSensorRange.__500mV,   0.5 },
                { eSensorRange.____1_V,   1.0 },
                { eSensorRange.____2_V,   2.0 },
                { eSensorRange.____5_V,   5.0 },
                { eSensorRange.___10_V,  10.0 },
            };

        /// <summary>
        /// Sensor ranges accepted when an EX1, EX2 or EX3 option is present.
        /// </summary>
        private readonly eSensorRange[] ENABLED_SENSOR_RANGE_EX 
            = { eSensorRange.___50mV, eSensorRange.__100mV, eSensorRange.__200mV, eSensorRange.__500mV,
                eSensorRange.____1_V, eSensorRange.____2_V, eSensorRange.____5_V, eSensorRange.___10_V};

        /// <summary>
        /// Instrument function names used for RMS readings. The power and phase names are the same
        /// in all three tables; only the voltage and current names differ.
        /// </summary>
        private readonly Dictionary< cTargetInstrument.eMeasurementUnit, string>
            MEASURED_VALUE_CONVERTER_ForRMS = new Dictionary<cTargetInstrument.eMeasurementUnit, string>
            {
                { cTargetInstrument.eMeasurementUnit.VOLTAGE,           "URMS" },
                { cTargetInstrument.eMeasurementUnit.CURRENT,           "IRMS" },
                { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER ,     "P" },
                { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER,    "Q" },
                { cTargetInstrument.eMeasurementUnit.APPARENT_POWER,    "S" },
                { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE,  "PHI" }
            };
        /// <summary>
        /// Same mapping for MEAN readings, using UMN and IMN.
        /// </summary>
        private readonly Dictionary<cTargetInstrument.eMeasurementUnit, string>
            MEASURED_VALUE_CONVERTER_ForMEAN = new Dictionary<cTargetInstrument.eMeasurementUnit, string>
            {
                { cTargetInstrument.eMeasurementUnit.VOLTAGE,           "UMN" },
                { cTargetInstrument.eMeasurementUnit.CURRENT,           "IMN" },
                { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER ,     "P" },
                { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER,    "Q" },
                { cTargetInstrument.eMeasurementUnit.APPARENT_POWER,    "S" },
                { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE,  "PHI" }
            };
        /// <summary>
        /// Same mapping for DC readings, using UDC and IDC.
        /// </summary>
        private readonly Dictionary<cTargetInstrument.eMeasurementUnit, string>
            MEASURED_VALUE_CONVERTER_ForDC = new Dictionary<cTargetInstrument.eMeasurementUnit, string>
            {
                { cTargetInstrument.eMeasurementUnit.VOLTAGE,           "UDC" },
                { cTargetInstrument.eMeasurementUnit.CURRENT,           "IDC" },
                { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER ,     "P" },
                { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER,    "Q" },
                { cTargetInstrument.eMeasurementUnit.APPARENT_POWER,    "S" },
                { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE,  "PHI" }
            };

        #endregion
        public cWT500()
        {

        }
        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i)
        {
            return WT500_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[ i];
        }



        /// <summary>
        /// Returns true as soon as one table entry matches under isAllowableError. A rate that
        /// matches none of 0.1, 0.2, 0.5, 1, 2 or 5 gives false.
        /// </summary>
        internal override bool isDefinedSamplingRate(double rate)
        {
            // WT500が定義しているサンプリングレートかどうか
            foreach ( var r in DEFINED_SAMPLING_RATE_TABLE)
            {
                if (isAllowableError(rate, r))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Element numbers run from 1 to 3, and any other number returns false without a lookup. A
        /// model code from getDefinedModel that is missing from the tables throws
        /// KeyNotFoundException. For model 760202, element 2 gives true and element 3 gives false.
        /// </summary>
        internal override bool isDefinedElement(int element)
        {

            bool ret = false;
            string model = getDefinedModel();

            if ( element ==1)
            {
                ret = MODEL_2_UNIT1_DEFINED_TABLE[model];
            }
            else if ( element ==2)
            {
                ret = MODEL_2_UNIT2_DEFINED_TABLE[model];
            }
            else if ( element ==3)
            {
                ret = MODEL_2_UNIT3_DEFINED_TABLE[model];
            }
            return  ret;
        }
        /// <summary>
        /// Like isDefinedElement, this throws KeyNotFoundException for a model code missing from
        /// the table.
        /// </summary>
        internal override bool isDefinedElementSigma()
        {
            string model = getDefinedModel();
            return MODEL_2_SIGMA_DEFINED_TABLE[model];
        }




        /// <summary>
        /// element is not consulted: all elements share the eight ranges from 15 to 1000, and the
        /// loop returns on the first match.
        /// </summary>
        internal override bool isDefinedVoltageRange(string element, double range)
        {

            foreach (var r in System.Enum.GetValues(typeof(eVoltageRange)))
            {
                eVoltageRange er = (eVoltageRange)r;
                if (isAllowableError(range, VOLTAGE_RANGE_CONVERTER[er]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// range and element are ignored. The limit is inclusive, so level 1000 passes and 1000.1
        /// fails.
        /// </summary>
        internal override bool isMaximumAllowableVoltageLevel(string element, double range, double level)
        {
            return (level > MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL) ? false : true;
        }

        /// <summary>
        /// element is not consulted; the loop returns true on the first listed range that matches.
        /// </summary>
        internal override bool isDefinedCurrentRange(string element, double range)
        {
            foreach (var cr in enabledCurrentRangeForWT500)
            {
                if (isAllowableError(range, CURRENT_RANGE_CONVERTER[cr]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The limit of 45 is inclusive and independent of range: 45 passes and 45.01 fails.
        /// </summary>
        internal override bool isMaximumAllowableCurrentLevel(string element, double range, double level)
        {
            return (level > MAXIMUM_ALLOWABLE_CURRENT_LEVEL) ? false : true;
        }

        /// <summary>
        /// No sensor range is accepted without an option string, or with one that lacks EX1, EX2
        /// and EX3. With EX2 present, a range of 0.5 is accepted by matching __500mV.
        /// </summary>
        internal override bool isDefinedSensorRange(string element, double range)
        {
            string o = getDefinedOption();
            // An empty option string means no external input.
            if (o == string.Empty)
            {
                return false;
            }

            if (o.IndexOf(OPTION_EXTERNAL1) >= 0 || o.IndexOf(OPTION_EXTERNAL2) >= 0 || o.IndexOf(OPTION_EXTERNAL3) >= 0)
            {
                foreach ( var r in ENABLED_SENSOR_RANGE_EX)
                {
                    if (isAllowableError(range, SENSOR_RANGE_CONVERTER[r]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The limit scales with the range: with range 0.5 the largest accepted level is 2.5, and
        /// 2.6 returns false.
        /// </summary>
        internal override bool isMaximumAllowableSensorLevel(string element, double range, double level)
        {
            return ( level > range * MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES)?false:true;
        }

        /// <summary>
        /// Both bounds are inclusive: 0.0000001 and 99.9999999 pass, while 0 and 100 fail.
        /// </summary>
        internal override bool isDefinedSensorRatio(string element, double ratio)
        {
            if ( ratio < MIN_SENSOR_RATIO || MAX_SENSOR_RATIO < ratio)
            {
                return false;
            }
            return true;
        }

        internal override bool isDefinedExternalOption()
        {
            // An empty option string contains none of the three substrings, so it also returns
            // false.
            string o = getDefinedOption();
            if (o.IndexOf(OPTION_EXTERNAL1) >=0 || o.IndexOf(OPTION_EXTERNAL2) >= 0 || o.IndexOf(OPTION_EXTERNAL3) >= 0)
            {
                return true;
            }
            return false;

        }
        /// <summary>
        /// Virtual, so an override replaces the series name this class reports.
        /// </summary>
        protected virtual string getDefinedSeries()
        {
            return SERIES_WT500;
        }
        public override int getEnabledRemoteInterfaceCount()
        {
            return ENABLED_REMOTE_INTERFACE_TABLE.Length;
        }
        /// <summary>
        /// Index 0 to getEnabledRemoteInterfaceCount() minus 1 maps to NONE, USBTMC, GPIB and
        /// VXI11, in that order.
        /// </summary>
        public override cInstrument.eRemoteInterface getEnabledRemoteInterface(int index)
        {
            return ENABLED_REMOTE_INTERFACE_TABLE[index];
        }


        /// <summary>
        /// 入力パラメータ登録
        /// </summary>
        /// <param name="parameter">入力パラメータ</param>
        /// <returns>処理結果</returns>
        public override int setRemoteParameter(string parameter)
        {
            // Under USBTMC the stored parameter is the serial number derived from the caller's
            // text, and getRemoteParameter converts it back. The remote interface must therefore
            // be chosen before this call. Other interfaces store the text unchanged.
            if (getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                return base.setRemoteParameter(convertParameter2SerialNumber(parameter));
            }

            return base.setRemoteParameter(parameter);
        }

        /// <summary>
        /// 入力パラメータ取得
        /// </summary>
        /// <returns>入力パラメータ</returns>
        public override string getRemoteParameter()
        {
            // Reverses the conversion done in setRemoteParameter, so the interface must be the
            // same one that was in force when the parameter was set.
            if (getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                return convertSerialNumber2Parameter(base.getRemoteParameter());
            }

            return base.getRemoteParameter();
        }

        #region 計器インターフェース

        /// <summary>
        /// オープン
        /// </summary>
        /// <returns>処理結果</returns>
        public override int open()
        {
            int ret = 0;

            // If the base open fails, its code is returned before any command is sent.
            ret = base.open();

            if (ret != 0)
            {
                return ret;
            }

            // Header value 0 turns command headers off before the serial number is queried.
            ret = enableCommandHeader(0);

            if (ret != 0)
            {
                return ret;
            }
            string serialNumber = string.Empty;
            // On failure the error is returned before setConnectedSerialNumber, so the stored
            // serial number changes only on success.
            ret = recvSystemSerialNumber(ref serialNumber);
            if ( ret != 0)
            {
                return ret;
            }
            setConnectedSerialNumber(serialNumber);


            return 0;
        }

        /// <summary>
        /// シリアル番号の取得
        /// </summary>
        /// <param name="serialNumber">シリアル番号</param>
        /// <returns>処理結果</returns>
        private int recvSystemSerialNumber(ref string serialNumber)
        {
            int ret = 0;
            string retValue = string.Empty;

            ret = query(":SYST:SER?", ref retValue);
            if (ret != 0)
            {
                return ret;
            }

            // All double-quote characters are removed from the reply before it reaches the caller.
            // On a failed query, serialNumber is left unchanged.
            serialNumber = retValue.Replace("\"", "");
            return 0;

        }

        /// <summary>
        /// スタンバイ時の設定バックアップ
        /// </summary>
        /// <returns>処理結果</returns>
        internal override int backupStandby()
        {
            int ret = 0;


            // Sends header value 1, undoing the value 0 set by open and initializeCommand.
            ret = enableCommandHeader(1);

            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        #endregion

        #region 標準機能

        /// <summary>
        /// 初期化
        /// </summary>
        /// <returns>処理結果</returns>
        public override int initializeConfiguration()
        {
            int ret = 0;

            // Nothing is sent unless the connection is open; NOT_OPENED is returned instead.
            if (!isOpened())
            {
                return cInstrument.NOT_OPENED;
            }

            // Order matters: initializeCommand turns headers off first, before initializeIntegrate
            // queries and compares the integration state. Each later step runs only if every
            // earlier step returned 0.
            ret = initializeCommand();
            if (ret != 0)
            {
                return ret;
            }

            ret = initializeIntegrate();
            if (ret != 0)
            {
                return ret;
            }

            ret = initializeSample();
            if (ret != 0)
            {
                return ret;
            }

            ret = initializeFormat();
            if (ret != 0)
            {
                return ret;
            }

            ret = initializeEtcetera();
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }
        #endregion

        #region 設定初期化処理

        /// <summary>
        /// コマンド初期化
        /// </summary>
        /// <returns>処理結果</returns>
        private int initializeCommand()
        {
            int ret = 0;
            ret = enableCommandHeader(0);
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// コマンドヘッダー有効化設定送信
        /// </summary>
        /// <param name="value">設定値[0:無効, 1:有効]</param>
        /// <returns>処理結果</returns>
        private int enableCommandHeader(int value)
        {
            // Builds ":COMM:HEAD 0" or ":COMM:HEAD 1" from the integer. The callers are open,
            // initializeCommand and backupStandby.
            return send(":COMM:HEAD " + value.ToString());
        }

        /// <summary>
        /// 積算初期化
        /// </summary>
        /// <returns>処理結果</returns>
        private int initializeIntegrate()
        {
            int ret = 0;

            string integrateState = string.Empty;

            // 積算状態取得
            ret = recvIntegrateState(ref integrateState);
            if (ret != 0)
            {
                return ret;
            }

            // 積算状態が動作中なら停止
            if (integrateState == "STAR")
            {
                // Only an exact "STAR" reply triggers a stop; any other state goes straight to the
                // reset.
                ret = stopIntegrate();
                if (ret != 0)
                {
                    return ret;
                }
            }

            // 積算リセット
            ret = resetIntegrate();
            // The reset runs in both cases, after a successful stop or when no stop was needed.
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// 積算状態の取得
        /// </summary>
        /// <param name="value">積算状態</param>
        /// <returns>処理結果</returns>
        private int recvIntegrateState(ref string value)
        {
            // initializeIntegrate compares this reply with "STAR".
            return query(":INTEG:STAT?", ref value);
        }

        /// <summary>
        /// 積算停止
        /// </summary>
        /// <returns>処理結果</returns>
        private int stopIntegrate()
        {
            return send(":INTEG:STOP");
        }

        /// <summary>
        /// 積算リセット
        /// </summary>
        /// <returns>処理結果</returns>
        private int resetIntegrate()
        {
            return send(":INTEG:RES");
        }

        /// <summary>
        /// サンプル系初期化
        /// </summary>
        /// <returns>処理結果</returns>
        private int initializeSample()
        {
            int ret = 0;

            // Each hold is switched OFF in turn. The first failing command ends the sequence, and
            // the rate is then not sent.
            ret = sendHold("OFF");
            if (ret != 0)
            {
                return ret;
            }

            ret = sendMaxHold("OFF");
            if (ret != 0)
            {
                return ret;
            }

            ret = sendNumericHold("OFF");
            if (ret != 0)
            {
                return ret;
            }

            // The rate text from getSamplingRate is sent unchanged.
            ret = sendSampleRate(getSamplingRate());
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// ホールド設定送信
        /// </summary>
        /// <param name="value">ホールド設定値</param>
        /// <returns>処理結果</returns>
        private int sendHold(string value)
        {
            return send(":HOLD " + value);
        }

        /// <summary>
        /// 最大値ホールド設定送信
        /// </summary>
        /// <param name="value">最大値ホールド設定値</param>
        /// <returns>処理結果</returns>
        private int sendMaxHold(string value)
        {
            return send(":MEAS:MHOL " + value);
        }

        /// <summary>
        /// 数値ホールド設定送信
        /// </summary>
        /// <param name="value">数値ホールド設定値</param>
        /// <returns>処理結果</returns>
        private int sendNumericHold(string value)
        {
            return send(":NUM:HOLD " + value);
        }

        /// <summary>
        /// サンプリングレート設定送信
        /// </summary>
        /// <param name="rate">サンプリングレート設定値</param>
        /// <returns>処理結果</returns>
        private int sendSampleRate(string rate)
        {
            return send(":RATE " + rate);
        }

        /// <summary>
        /// データフォーマット系初期化
        /// </summary>
        /// <returns>処理結果</returns>
        private int initializeFormat()
        {
            int ret = 0;

            // ASCII output combined with one numeric item makes the value that queryInputValue
            // returns unparsed a text value.
            ret = sendNumericFormat(DATA_FORMAT_TYPE_ASCII);
            if (ret != 0)
            {
                return ret;
            }

            ret = sendNumericNormalNumber(DATA_INDEX);
            if (ret != 0)
            {
                return ret;
            }

            return 0;
        }

        /// <summary>
        /// 応答形式設定送信
        /// </summary>
        /// <param name="format">応答形式</param>
        /// <returns>処理結果</returns>
        private int sendNumericFormat(string format)
        {
            return send(":NUM:FORM " + format);
        }

        /// <summary>
        /// データ指示子の設定送信
        /// </summary>
        /// <param name="number">データ指示子</param>
        /// <returns>処理結果</returns>
        private int sendNumericNormalNumber(int number)
        {
            // With DATA_INDEX equal to 1, this sends ":NUM:NORM:NUM 1".
            return send(":NUM:NORM:NUM " + number.ToString());
        }

        private int initializeEtcetera()
        {
            int ret = 0;
            // DEFAULT_CREST_FACTOR_VALUE is inherited and sent as an integer.
            ret = sendCrestFactor(DEFAULT_CREST_FACTOR_VALUE);
            if (ret != 0)
            {
                return ret;
            }

            // Bit 0 becomes filter 1 in sendStatusFilter. Bit 0 is UPD in eConditionRegisterBit,
            // the same bit that recvUpdated reads from the extended event register.
            ret = sendStatusFilter(0, "FALL");
            if (ret != 0)
            {
                return ret;
            }
            return 0;
        }
        /// <summary>
        /// クレストファクタ設定送信
        /// </summary>
        /// <param name="crestFactor">クレストファクタ設定値</param>
        /// <returns>処理結果</returns>
        private int sendCrestFactor(int crestFactor)
        {
            return send(":INP:CFAC " + crestFactor.ToString());
        }

        private int sendStatusFilter(int bit, string filter)
        {
            // Filter numbers start at 1 while bits start at 0, hence bit + 1: bit 0 with FALL
            // sends ":STAT:FILT1 FALL".
            return send(":STAT:FILT" + (bit + 1).ToString() + " " + filter);
        }
        #endregion

        #region 計測機器固有処理

        /// <summary>
        /// 入力結線選択
        /// </summary>
        /// <param name="element">取得対象エレメント</param>
        /// <param name="wiringType">選択された結線</param>
        /// <returns>処理結果</returns>
        internal override int selectWiring(string element, cTargetInstrument.eWiringType wiringType)
        {
            int ret = 0;

            // NONE sends nothing and returns 0. element plays no part in the command.
            if (wiringType != cTargetInstrument.eWiringType.NONE)
            {

                ret = sendInputWiring(makeWiringParameter(wiringType));
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }

        #region cWT100・cWT300・cWT500・cWT1800共通の処理

        private string makeWiringParameter(cTargetInstrument.eWiringType wiringType)
        {
            // Starts from the wiring's own entry, then appends ", " and the P1W2 entry for each
            // element the wiring leaves free. On 760203 with P1W3, which occupies two elements,
            // the loop runs once for element 3. On 760201 with P1W2 it runs zero times. A wiring
            // that needs more elements than the model has, such as P3W4 on 760201, also adds
            // nothing.
            string result = WIRING_CONVERTER[wiringType];
            for (int i = WIRING_2_CONNECTING_UNIT_COUNT_TABLE[wiringType]
                    ; i < MODEL_2_ELEMENT_DEFINED_TABLE[getDefinedModel()]
                    ; i++
                )
                {
                result = result + ", " + WIRING_CONVERTER[cTargetInstrument.eWiringType.P1W2];
            }
            return result;
        }
        /// <summary>
        /// 入力結線方式の設定送信
        /// </summary>
        /// <param name="wiring">設定値[1P2W, 1P3W, 3P3W  3V3A, 3P4W, 1P2W×3]</param>
        /// <returns>処理結果</returns>
        private int sendInputWiring(string wiring)
        {
            return send(":INP:WIR " + wiring);
        }


        #endregion
        /// <summary>
        /// 計測要素・計測項目選択
        /// </summary>
        /// <param name="element">取得対象エレメント</param>
        /// <param name="type">測定値取得項目</param>
        /// <returns>処理結果</returns>
        internal override int selectMeasurementElement(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item)
        {
            int ret = 0;

            Dictionary<cTargetInstrument.eMeasurementUnit, string> convertor;
            // Only RMS, DC and MEAN are handled; any other item returns NOT_SUPPORTED before any
            // command is sent.
            if (item == cTargetInstrument.eMeasurementItem.RMS)
            {
                convertor = MEASURED_VALUE_CONVERTER_ForRMS;
            }
            else if (item == cTargetInstrument.eMeasurementItem.DC)
            {
                convertor = MEASURED_VALUE_CONVERTER_ForDC;
            }
            else if (item == cTargetInstrument.eMeasurementItem.MEAN)
            {
                convertor = MEASURED_VALUE_CONVERTER_ForMEAN;
            }
            else
            {
                return cInstrument.NOT_SUPPORTED;
            }

            // Writes numeric item DATA_INDEX. For item RMS, type VOLTAGE and element "1", the
            // command is ":NUM:NORM:ITEM1 URMS,1". A type missing from the chosen table throws
            // KeyNotFoundException.
            ret = sendNumericNormalItem(DATA_INDEX, element, convertor[type]);
            if (ret != 0)
            {
                return ret;
            }

            // 皮相電力についてはs計算式を決める必要がある
            if (type == cTargetInstrument.eMeasurementUnit.APPARENT_POWER)
            {
                // The formula is looked up with the same RMS, DC or MEAN item that chose the
                // function table.
                ret = sendSFormula(MEASUREMENT_ITEM_2_S_FORMULA_TABLE[item]);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }

        /// <summary>
        /// 計測要素・σ計測項目選択
        /// </summary>
        /// <param name="element">取得対象エレメント</param>
        /// <param name="type">測定値取得項目</param>
        /// <returns>処理結果</returns>
        internal override int selectMeasurementSigma(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item)
        {
            int ret = 0;
            Dictionary<cTargetInstrument.eMeasurementUnit, string> convertor;
            // Same table choice as selectMeasurementElement; other items return NOT_SUPPORTED
            // before any command is sent.
            if (item == cTargetInstrument.eMeasurementItem.RMS)
            {
                convertor = MEASURED_VALUE_CONVERTER_ForRMS;
            }
            else if (item == cTargetInstrument.eMeasurementItem.DC)
            {
                convertor = MEASURED_VALUE_CONVERTER_ForDC;
            }
            else if (item == cTargetInstrument.eMeasurementItem.MEAN)
            {
                convertor = MEASURED_VALUE_CONVERTER_ForMEAN;
            }
            else
            {
                return cInstrument.NOT_SUPPORTED;
            }

            // The element is fixed to "SIGM" here, and the element argument is not used.
            ret = sendNumericNormalItem( DATA_INDEX, "SIGM", convertor[type]);
            if (ret != 0)
            {
                return ret;
            }

            // 皮相電力についてはs計算式を決める必要がある
            if (type == cTargetInstrument.eMeasurementUnit.APPARENT_POWER)
            {
                ret = sendSFormula(MEASUREMENT_ITEM_2_S_FORMULA_TABLE[item]);
                if (ret != 0)
                {
                    return ret;
                }
            }
            return 0;
        }

        /// <summary>
        /// データ項目の割当設定送信
        /// </summary>
        /// <param name="index">データ指示子</param>
        /// <param name="element">要素[1-3, ΣA, ΣB, ΣC]</param>
        /// <param name="function">測定値[URMS, UMN, UDC, UAC, UPPK, UMPK, UMNPK, UCF, IRMS, IMN, IDC, IAC, IPPK, IMPK, IMNPK, ICF, 
        /// P, PPP, PPN, Q, S, λ, φ, FU, FI, WP, WP+, WP-, WS, WQ+, WQ-, q, TIME, ΔV+pk, ΔV-pk, ΔI+pk, ΔI-pk, ΔUpk, ΔIpk]</param>
        /// <returns>処理結果</returns>
        private int sendNumericNormalItem(int index, string element, string function)
        {
            // The function comes before the element in the argument list: index 1, element "2" and
            // function "IRMS" give ":NUM:NORM:ITEM1 IRMS,2".
            return send(":NUM:NORM:ITEM" + index.ToString() + " " + function + "," + element);
        }

        /// <summary>
        /// 皮相電力の演算式設定送信
        /// </summary>
        /// <param name="item">皮相電力の演算式[U★I, Ud, V2A2, VA]</param>
        /// <returns>処理結果</returns>
        private int sendSFormula(string item)
        {
            return send(":MEAS:SFOR " + item);
        }

        /// <summary>
        /// 入力電圧レンジの設定送信
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <param name="range">入力電圧レンジ設定値[   15、  30、  60  、 100、 150、  300、  600 1000]</param>
        /// <returns>処理結果</returns>
        internal override int selectInputVoltageRange(string element, string range)
        {
            // range is sent exactly as given, and element is not part of the command.
            return send(":INP:VOLT:RANG " + range);
        }

        /// <summary>
        /// 入力電流レンジの設定送信
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <param name="range">入力電流レンジ設定値</param>
        /// <param name="external">外部センサの有無</param>
        /// <returns>処理結果</returns>
        internal override int selectInputCurrentRange(string element, string range, bool external)
        {
            string type = string.Empty;
            // With an external sensor the range is prefixed, giving ":INP:CURR:RANG EXT,<range>";
            // otherwise the command is ":INP:CURR:RANG <range>".
            if (external)
            {
                type = "EXT,";
            }

            return send(":INP:CURR:RANG " + type + range);
        }

        /// <summary>
        /// センサー比の入力
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <param name="ratio">センサー比</param>
        /// <returns>処理結果</returns>
        internal override int enterSensorRatio(string element, string ratio)
        {
            // element is not used; sendInputCurrentSensorRatio applies the ratio through the ALL
            // form of the command.
            return sendInputCurrentSensorRatio(ratio);
        }

        /// <summary>
        /// センサー比の設定送信
        /// </summary>
        /// <param name="ratio">センサー比設定値[0.0000001～99.9999999]</param>
        /// <returns>処理結果</returns>
        private int sendInputCurrentSensorRatio(string ratio)
        {
            return send(":INP:CURR:SRAT:ALL " + ratio);
        }

        /// <summary>
        /// 入力値取得
        /// </summary>
        /// <param name="value">入力値</param>
        /// <returns>処理結果</returns>
        internal override int queryInputValue(ref string value)
        {
            // The reply is returned as raw text, and parsing is left to the caller.
            return recvNumericNormalValue(ref value);
        }

        /// <summary>
        /// データ値の取得
        /// </summary>
        /// <param name="value">データ値</param>
        /// <returns>処理結果</returns>
        private int recvNumericNormalValue(ref string value)
        {
            return query(":NUM:NORM:VAL?", ref value);
        }

        #endregion

        #region 計測値状態
        /// <summary>
        /// 計測値が更新完了しているか
        /// </summary>
        /// <param name="isUpdated">true:完了しているか false:完了していない</param>
        /// <returns>処理結果</returns>
        internal override int recvUpdated(ref bool isUpdated)
        {
            int ret = 0;
            int value = 0;

            // 拡張ステータスレジスタ値の取得
            ret = recvStatusExtendedRegister(ref value);
            if (ret != 0)
            {
                return ret;
            }
            // UPD is bit 0, so the mask is 1: a register value of 5 sets isUpdated to true, and a
            // value of 4 sets it to false. isUpdated is left unchanged when the query fails.
            isUpdated = (value & (1 << (int)eConditionRegisterBit.UPD)) != 0;
            

            return 0;
        }

        #endregion

        #region 通信処理

        /// <summary>
        /// 拡張ステータスレジスタ値の取得
        /// </summary>
        /// <param name="register">拡張ステータスレジスタ値</param>
        /// <returns>処理結果</returns>
        private int recvStatusExtendedRegister(ref int register)
        {
            int ret = 0;
            string retValue = string.Empty;

            ret = query(":STAT:EESR?", ref retValue);
            if (ret != 0)
            {
                return ret;
            }

            // The reply is parsed as a plain decimal integer. A reply with a header or other text
            // makes Int32.Parse throw FormatException. Headers are turned off by open and
            // initializeCommand.
            register = Int32.Parse(retValue);

            return 0;
        }

        #endregion
    }
}
