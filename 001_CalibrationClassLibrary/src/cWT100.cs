/*
 * Describes one family of power analyzers to the calibration layer. It answers which sampling
 * rates, elements, voltage, current and sensor ranges and input levels a connected model supports,
 * and it turns setup requests into ":"-prefixed text commands sent through the inherited send and
 * query. recvIdentify and recvOption normalize the reported model and option strings, and most
 * capability checks then branch on getDefinedModel() or getDefinedOption().
 * initializeConfiguration must run on an open session before measuring: it turns command headers
 * off, stops and resets integration, turns holds off, sets resolution and sets the update-bit
 * status filter that recvUpdated later relies on. Several commands are skipped for the
 * MODEL_WT110, MODEL_WT130 and MODEL_WT110E group.
 */
using System;
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    public class cWT100 : cWTSeries
    {
        internal const string SERIES_WT100 = "WT100";
        internal const string MODEL_253401 = "253401";
        internal const string MODEL_253421 = "253421";
        internal const string MODEL_253451 = "253451";
        internal const string MODEL_253502 = "253502";
        internal const string MODEL_253503 = "253503";
        internal const string MODEL_WT110 = "WT110";
        internal const string MODEL_WT200 = "WT200";
        internal const string MODEL_WT110E = "WT110E";
        internal const string MODEL_WT130 = "WT130";

        /// <summary>
        /// Absolute level limits in volts and amperes used by the isMaximumAllowable checks; the
        /// sensor limit is instead a multiple of the chosen range.
        /// </summary>
        private const double MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL = 1000.0;   // [V]
        private const double MAXIMUM_ALLOWABLE_CURRENT_LEVEL = 30.0;     // [A]
        private const double MAXIMUM_ALLOWABLE_LOW_CURRENT_LEVEL = 20.0; // [A]
        private const double MAXIMUM_ALLOWABLE_MIDDLE_CURRENT_LEVEL_FOR_WT200 = 25.0;    // [A]
        private const double MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES = 5.0;
        /// <summary>
        /// Inclusive bounds checked by isDefinedSensorRatio.
        /// </summary>
        private const double MAX_SENSOR_RATIO = 1000.0;
        private const double MIN_SENSOR_RATIO = 0.001;

        /// <summary>
        /// The EX forms are the option names stored after recvOption rewrites the reply; the EXT
        /// forms are what the instrument reports and what the current range command expects.
        /// </summary>
        private const string NAMEPLATE_EXTERNAL = "EX";
        private const string NAMEPLATE_EXTERNAL1 = "EX1";
        private const string NAMEPLATE_EXTERNAL2 = "EX2";
        private const string OPTION_EXTERNAL = "EXT";
        private const string OPTION_EXTERNAL1 = "EXT1";
        private const string OPTION_EXTERNAL2 = "EXT2";

        private const string DATA_RESOLUTION = "HIGH";

        /// <summary>
        /// Masks built from bit positions: UPD gives 1 and ITG gives 2.
        /// </summary>
        private const int CONDITION_REGISTER_UPD = (1 << (int)eConditionRegisterBit.UPD);
        private const int CONDITION_REGISTER_ITG = (1 << (int)eConditionRegisterBit.ITG);

        /// <summary>
        /// Translates numeric model codes from the identity reply into model names; 253502 and
        /// 253503 both become MODEL_WT130. recvIdentify keeps any unlisted string as reported.
        /// </summary>
        private readonly Dictionary<String, String> MODEL_CONVERTER = new Dictionary<String, String> {
            { MODEL_253401, MODEL_WT110 },
            { MODEL_253421, MODEL_WT200 },
            { MODEL_253451, MODEL_WT110E },
            { MODEL_253502, MODEL_WT130 },
            { MODEL_253503, MODEL_WT130 },
        };
        /// <summary>
        /// Only these three interfaces are offered, and the two image tables below carry exactly
        /// the same keys.
        /// </summary>
        private readonly cInstrument.eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE = {
                cInstrument.eRemoteInterface.NONE,
                cInstrument.eRemoteInterface.GPIB,
                cInstrument.eRemoteInterface.RS232,
        };
        /// <summary>
        /// RS232 rates offered from 1200 to 9600 bps, walked through getEnabledRS232BoudRateCount
        /// and getEnabledRS232BoudRate.
        /// </summary>
        private readonly cInstrumentSub.eRS232BoudRate[] ENABLED_RS232_BOUD_RATE_TABLE = {
                cInstrumentSub.eRS232BoudRate.___1200BPS,
                cInstrumentSub.eRS232BoudRate.___2400BPS,
                cInstrumentSub.eRS232BoudRate.___4800BPS,
                cInstrumentSub.eRS232BoudRate.___9600BPS,
        };
        private readonly Dictionary<cInstrument.eRemoteInterface, String> SINGLE_PHASE_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = new Dictionary<cInstrument.eRemoteInterface, String> {
            { cInstrument.eRemoteInterface.NONE,    "WT110_NONE.png" },
            { cInstrument.eRemoteInterface.GPIB,    "WT110_GPIB.png" },
            { cInstrument.eRemoteInterface.RS232,   "WT110_RS232.png" },
        };
        private readonly Dictionary<cInstrument.eRemoteInterface, String> MULTI_PHASE_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = new Dictionary<cInstrument.eRemoteInterface, String> {
            { cInstrument.eRemoteInterface.NONE,    "WT230_NONE.png" },
            { cInstrument.eRemoteInterface.GPIB,    "WT230_GPIB.png" },
            { cInstrument.eRemoteInterface.RS232,   "WT230_RS232.png" },
        };
        /// <summary>
        /// Each element table lists both the numeric codes and the names, so a lookup works on
        /// either form; a model missing from a table makes the indexer throw KeyNotFoundException.
        /// Element 1 is defined for every listed model. Element 3 and sigma are defined for 253502,
        /// 253503 and MODEL_WT130, and element 2 only for 253503 and MODEL_WT130.
        /// </summary>
        private readonly Dictionary<String, Boolean> MODEL_2_UNIT1_DEFINED_TABLE = new Dictionary<String, Boolean> {
            { MODEL_253401, true },
            { MODEL_253421, true },
            { MODEL_253451, true },
            { MODEL_253502, true },
            { MODEL_253503, true },
            { MODEL_WT110, true },
            { MODEL_WT200, true },
            { MODEL_WT110E, true },
            { MODEL_WT130, true },
        };
        private readonly Dictionary<String, Boolean> MODEL_2_UNIT2_DEFINED_TABLE = new Dictionary<String, Boolean> {
            { MODEL_253401, false },
            { MODEL_253421, false },
            { MODEL_253451, false },
            { MODEL_253502, false },
            { MODEL_253503, true },
            { MODEL_WT110, false },
            { MODEL_WT200, false },
            { MODEL_WT110E, false },
            { MODEL_WT130, true },
        };
        private readonly Dictionary<String, Boolean> MODEL_2_UNIT3_DEFINED_TABLE = new Dictionary<String, Boolean> {
            { MODEL_253401, false },
            { MODEL_253421, false },
            { MODEL_253451, false },
            { MODEL_253502, true },
            { MODEL_253503, true },
            { MODEL_WT110, false },
            { MODEL_WT200, false },
            { MODEL_WT110E, false },
            { MODEL_WT130, true },
        };
        private readonly Dictionary<String, Boolean> MODEL_2_SIGMA_DEFINED_TABLE = new Dictionary<String, Boolean> {
            { MODEL_253401, false },
            { MODEL_253421, false },
            { MODEL_253451, false },
            { MODEL_253502, true },
            { MODEL_253503, true },
            { MODEL_WT110, false },
            { MODEL_WT200, false },
            { MODEL_WT110E, false },
            { MODEL_WT130, true },
        };
        /// <summary>
        /// A single accepted rate of 0.25 s.
        /// </summary>
        private readonly Double[] DEFINED_SAMPLING_RATE_TABLE = { 250.0 / 1000.0 };   // [s]
        private readonly Dictionary<eVoltageRange, Double> VOLTAGE_RANGE_CONVERTER = new Dictionary<eVoltageRange, Double> {
            { eVoltageRange.___15_V, 15 },
            { eVoltageRange.___30_V, 30 },
            { eVoltageRange.___60_V, 60 },
            { eVoltageRange.__150_V, 150 },
            { eVoltageRange.__300_V, 300 },
            { eVoltageRange.__600_V, 600 },
        };

        private readonly Dictionary<eCurrentRange, Double> CURRENT_RANGE_CONVERTER = new Dictionary<eCurrentRange, Double> {
            { eCurrentRange.____5mA, 5.0 / 1000.0 },
            { eCurrentRange.___10mA, 10.0 / 1000.0 },
            { eCurrentRange.___20mA, 20.0 / 1000.0 },
            { eCurrentRange.___50mA, 50.0 / 1000.0 },
            { eCurrentRange.__100mA, 100.0 / 1000.0 },
            { eCurrentRange.__200mA, 200.0 / 1000.0 },
            { eCurrentRange.__500mA, 500.0 / 1000.0 },
            { eCurrentRange.____1_A, 1.0 },
            { eCurrentRange.____2_A, 2.0 },
            { eCurrentRange.____5_A, 5.0 },
            { eCurrentRange.___10_A, 10.0 },
            { eCurrentRange.___20_A, 20.0 },
        };
        /// <summary>
        /// Range set for the MODEL_WT110, MODEL_WT130 and MODEL_WT110E group, covering 500 mA to 20
        /// A.
        /// </summary>
        private readonly eCurrentRange[] ENABLED_CURRENT_RANGE = {
            eCurrentRange.__500mA,
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A,
            eCurrentRange.___10_A,
            eCurrentRange.___20_A
        };
        /// <summary>
        /// Full 5 mA to 20 A set, used for every model outside that group, MODEL_WT200 included.
        /// </summary>
        private readonly eCurrentRange[] ENABLED_CURRENT_RANGE_FOR_SINGLE_PHASE_SINCE_WT200 = {
            eCurrentRange.____5mA,
            eCurrentRange.___10mA,
            eCurrentRange.___20mA,
            eCurrentRange.___50mA,
            eCurrentRange.__100mA,
            eCurrentRange.__200mA,
            eCurrentRange.__500mA,
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A,
            eCurrentRange.___10_A,
            eCurrentRange.___20_A
        };
        /// <summary>
        /// Sensor ranges in volts; for example _2500mV maps to 2.5.
        /// </summary>
        private readonly Dictionary<eSensorRange, Double> SENSOR_RANGE_CONVERTER = new Dictionary<eSensorRange, Double> {
            { eSensorRange.___50mV, 50.0 / 1000.0 },
            { eSensorRange.__100mV, 100.0 / 1000.0 },
            { eSensorRange.__200mV, 200.0 / 1000.0 },
            { eSensorRange._2500mV, 2500.0 / 1000.0 },
            { eSensorRange.____5_V, 5.0 },
            { eSensorRange.___10_V, 10.0 },
        };

        /// <summary>
        /// The EX1 option allows 2.5 V to 10 V, and the EX2 option below allows 50 mV to 200 mV.
        /// </summary>
        private readonly eSensorRange[] ENABLED_SENSOR_RANGE_EX1 = {
            eSensorRange._2500mV,
            eSensorRange.____5_V,
            eSensorRange.___10_V,
        };
        private readonly eSensorRange[] ENABLED_SENSOR_RANGE_EX2 = {
            eSensorRange.___50mV,
            eSensorRange.__100mV,
            eSensorRange.__200mV,
        };
        
        /// <summary>
        /// Gives the function names spliced into the item commands; for example PHASE_DIFFERENCE
        /// becomes "DEGR".
        /// </summary>
        private readonly Dictionary<cTargetInstrument.eMeasurementUnit, String> MEASUREMENT_UNIT_CONVERTER = new Dictionary<cTargetInstrument.eMeasurementUnit, String> {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE, "V" },
            { cTargetInstrument.eMeasurementUnit.CURRENT, "A" },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER, "W" },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER, "VAR" },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER, "VA" },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE, "DEGR" },
        };

        private enum eVoltageRange
        {
            ___15_V = 0,
            ___30_V = 1,
            ___60_V = 2,
            __150_V = 3,
            __300_V = 4,
            __600_V = 5,
        };
        private enum eCurrentRange
        {
            ____5mA = 0,
            ___10mA = 1,
            ___20mA = 2,
            ___50mA = 3,
            __100mA = 4,
            __200mA = 5,
            __500mA = 6,
            ____1_A = 7,
            ____2_A = 8,
            ____5_A = 9,
            ___10_A = 10,
            ___20_A = 11,
        };
        private enum eSensorRange
        {
            ___50mV = 0,
            __100mV = 1,
            __200mV = 2,
            _2500mV = 3,
            ____5_V = 4,
            ___10_V = 5,
        };
        /// <summary>
        /// Bit positions in the condition register; the masks above and sendStatusFilter both
        /// derive their values from these.
        /// </summary>
        private enum eConditionRegisterBit
        {
            UPD = 0,    // updating
            ITG = 1,    // integrating
            ITM = 2,    // intermittent
            OVRS = 3,   // maximum value of the* matrix element or accumulated value is updated
            FOV = 4,    // input frequency exceeds the measurement range
            SRB = 5,    // service request occurs
            OVR1 = 6,   // voltage/current input exceeds the measurement range of element 1
            POV1 = 7,   // positive peak voltage peak exceeds the range of ± the defined rated element 1
            POA1 = 8,   // positive peak current peak exceeds the range of ± the defined rated element 1
            OVR2 = 9,   // voltage/current input exceeds the measurement range of element 2
            POV2 = 10,  // positive peak voltage peak exceeds the range of ± the defined rated element 2
            POA2 = 11,  // positive peak current peak exceeds the range of ± the defined rated element 2
            OVR3 = 12,  // voltage/current input exceeds the measurement range of element 3
            POV3 = 13,  // positive peak voltage peak exceeds the range of ± the defined rated element 3
            POA3 = 14,  // positive peak current peak exceeds the range of ± the defined rated element 3
        };

        /// <summary>
        /// Both base-class flags are set to true when the object is built.
        /// </summary>
        public cWT100()
        {
            setSettableScalingConstant(true);
            setSettableConnectedSerialNumber(true);
        }

        /// <summary>
        /// MODEL_WT130 uses the multi-phase picture set and every other model the single-phase one.
        /// An interface other than NONE, GPIB or RS232 has no entry, and the lookup throws.
        /// </summary>
        protected override String convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i)
        {
            if (getDefinedModel() == MODEL_WT130)
            {
                return convertRemoteInterface2ImageFileNameForMultiPhase(i);
            }
            return convertRemoteInterface2ImageFileNameForSinglePhase(i);
        }
        protected String convertRemoteInterface2ImageFileNameForSinglePhase(cInstrument.eRemoteInterface i)
        {
            return SINGLE_PHASE_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
        }
        protected String convertRemoteInterface2ImageFileNameForMultiPhase(cInstrument.eRemoteInterface i)
        {
            return MULTI_PHASE_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
        }

        /// <summary>
        /// Compares the rate against each defined rate with isAllowableError, so 0.25 is accepted
        /// and 0.5 is not.
        /// </summary>
        internal override Boolean isDefinedSamplingRate(Double rate)
        {
            foreach (Double r in DEFINED_SAMPLING_RATE_TABLE)
            {
                if (isAllowableError(rate, r))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Element numbers other than 1, 2 or 3 return false without a table lookup.
        /// </summary>
        internal override Boolean isDefinedElement(Int32 element)
        {
            Boolean b = false;
            String m = getDefinedModel();

            if (element == 1)
            {
                b = MODEL_2_UNIT1_DEFINED_TABLE[m];
            }
            else if (element == 2)
            {
                b = MODEL_2_UNIT2_DEFINED_TABLE[m];
            }
            else if (element == 3)
            {
                b = MODEL_2_UNIT3_DEFINED_TABLE[m];
            }
            return b;
        }
        internal override Boolean isDefinedElementSigma()
        {
            String m = getDefinedModel();
            return MODEL_2_SIGMA_DEFINED_TABLE[m];
        }
        /// <summary>
        /// The element argument is ignored; each eVoltageRange value from 15 V to 600 V is accepted
        /// within isAllowableError's tolerance.
        /// </summary>
        internal override Boolean isDefinedVoltageRange(String element, Double range)
        {
            foreach (eVoltageRange v in Enum.GetValues(typeof(eVoltageRange)))
            {
                if (isAllowableError(range, VOLTAGE_RANGE_CONVERTER[v]))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only the 1000 V ceiling is checked; element and range do not affect the result.
        /// </summary>
        internal override Boolean isMaximumAllowableVoltageLevel(String element, Double range, Double level)
        {
            return (level <= MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL);
        }

        internal override Boolean isDefinedCurrentRange(String element, Double range)
        {
            // Models outside the WT1xx group, unconverted model strings included, fall through to
            // the wider low-current table.
            if (isDefinedModelWT1xx())
            {
                return isDefinedCurrentRangeForMiddleCurrent(range);
            }
            return isDefinedCurrentRangeForLowCurrent(range);
        }
        /// <summary>
        /// Tried in ascending order; the first range within tolerance returns true.
        /// </summary>
        protected Boolean isDefinedCurrentRangeForMiddleCurrent(Double range)
        {
            foreach (eCurrentRange v in ENABLED_CURRENT_RANGE)
            {
                if (isAllowableError(range, CURRENT_RANGE_CONVERTER[v]))
                {
                    return true;
                }
            }
            return false;
        }
        protected Boolean isDefinedCurrentRangeForLowCurrent(Double range)
        {
            foreach (eCurrentRange v in ENABLED_CURRENT_RANGE_FOR_SINGLE_PHASE_SINCE_WT200)
            {
                if (isAllowableError(range, CURRENT_RANGE_CONVERTER[v]))
                {
                    return true;
                }
            }
            return false;
        }
        internal override Boolean isMaximumAllowableCurrentLevel(String element, Double range, Double level)
        {
            // MODEL_WT200 allows 25 A above the 200 mA range and 20 A at or below it. Other models
            // allow 30 A above 200 mA and 20 A at or below. A 28 A level on the 5 A range
            // therefore passes for MODEL_WT110 but fails for MODEL_WT200.
            if (getDefinedModel() == MODEL_WT200)
            {
                if (range > CURRENT_RANGE_CONVERTER[eCurrentRange.__200mA])
                {
                    return (level <= MAXIMUM_ALLOWABLE_MIDDLE_CURRENT_LEVEL_FOR_WT200);
                }
                return (level <= MAXIMUM_ALLOWABLE_LOW_CURRENT_LEVEL);
            }
            else
            {
                if (range <= CURRENT_RANGE_CONVERTER[eCurrentRange.__200mA])
                {
                    return (level <= MAXIMUM_ALLOWABLE_LOW_CURRENT_LEVEL);
                }
                return (level <= MAXIMUM_ALLOWABLE_CURRENT_LEVEL);
            }
        }

        internal override Boolean isDefinedSensorRange(String element, Double range)
        {
            String o = getDefinedOption();
            // With no option string, no sensor range is defined.
            if (o == String.Empty)
            {
                return false;
            }
            // EX1 is tested first, so an option string containing both names is treated as EX1
            // only.
            if (o.IndexOf(NAMEPLATE_EXTERNAL1) >= 0)
            {
                foreach (eSensorRange v in ENABLED_SENSOR_RANGE_EX1)
                {
                    if (isAllowableError(range, SENSOR_RANGE_CONVERTER[v]))
                    {
                        return true;
                    }
                }
            }
            else if (o.IndexOf(NAMEPLATE_EXTERNAL2) >= 0)
            {
                foreach (eSensorRange v in ENABLED_SENSOR_RANGE_EX2)
                {
                    if (isAllowableError(range, SENSOR_RANGE_CONVERTER[v]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        internal override Boolean isMaximumAllowableSensorLevel(String element, Double range, Double level)
        {
            // The limit scales with the range: on the 0.1 V range, levels up to 0.5 V pass.
            return (level <= (range * MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES));
        }

        internal override Boolean isDefinedSensorRatio(String element, Double ratio)
        {
            // Both bounds are inclusive, so 0.001 and 1000 are both accepted.
            if ((ratio < MIN_SENSOR_RATIO) || (MAX_SENSOR_RATIO < ratio))
            {
                return false;
            }
            return true;
        }

        internal override Boolean isDefinedExternalOption()
        {
            // Either external option name counts, matched as a substring anywhere in the option
            // string.
            String o = getDefinedOption();
            if ((o.IndexOf(NAMEPLATE_EXTERNAL1) >= 0)
                || (o.IndexOf(NAMEPLATE_EXTERNAL2) >= 0))
            {
                return true;
            }
            return false;
        }

        protected override Int32 recvIdentify(ref String vendor, ref String model, ref String serialNumber)
        {
            Int32 r = 0;
            String tempModel = String.Empty;
            String convertedModel = String.Empty;

            // The base reply goes into a temporary so that model is assigned only on success; on
            // failure, model keeps the caller's value.
            r = base.recvIdentify(ref vendor, ref tempModel, ref serialNumber);
            if (r != NO_ERROR)
            {
                return r;
            }
            // For example, "253502" becomes MODEL_WT130, while a string missing from
            // MODEL_CONVERTER is kept as reported.
            if (!MODEL_CONVERTER.TryGetValue(tempModel, out convertedModel))
            {
                convertedModel = tempModel;
            }
            model = convertedModel;
            return NO_ERROR;
        }
        protected override Int32 recvOption(ref String option)
        {
            Int32 r = 0;
            String tempOption = String.Empty;
            String convertedOption = String.Empty;

            r = base.recvOption(ref tempOption);
            if (r != NO_ERROR)
            {
                return r;
            }
            // The reported EXT1 or EXT2 text is rewritten to EX1 or EX2 so later substring checks
            // see that form; for example, "EXT2" becomes "EX2". Only the first matching kind is
            // replaced, and a plain "EXT" stays unchanged.
            if (tempOption.IndexOf(OPTION_EXTERNAL1) >= 0)
            {
                convertedOption = tempOption.Replace(OPTION_EXTERNAL1, NAMEPLATE_EXTERNAL1);
            }
            else if (tempOption.IndexOf(OPTION_EXTERNAL2) >= 0)
            {
                convertedOption = tempOption.Replace(OPTION_EXTERNAL2, NAMEPLATE_EXTERNAL2);
            }
            else
            {
                convertedOption = tempOption;
            }
            option = convertedOption;
            return NO_ERROR;
        }

        /// <summary>
        /// The count and the indexer together let a caller walk ENABLED_REMOTE_INTERFACE_TABLE; the
        /// index is not range-checked here.
        /// </summary>
        public override Int32 getEnabledRemoteInterfaceCount()
        {
            return ENABLED_REMOTE_INTERFACE_TABLE.Length;
        }
        public override cInstrument.eRemoteInterface getEnabledRemoteInterface(Int32 index)
        {
            return ENABLED_REMOTE_INTERFACE_TABLE[index];
        }

        public override Int32 getEnabledRS232BoudRateCount()
        {
            return ENABLED_RS232_BOUD_RATE_TABLE.Length;
        }
        public override cInstrumentSub.eRS232BoudRate getEnabledRS232BoudRate(Int32 index)
        {
            return ENABLED_RS232_BOUD_RATE_TABLE[index];
        }

        /// <summary>
        /// True only for MODEL_WT110, MODEL_WT130 and MODEL_WT110E; MODEL_WT200 and the numeric
        /// codes fall outside the group.
        /// </summary>
        private Boolean isDefinedModelWT1xx()
        {
            String m = getDefinedModel();
            if ((m == MODEL_WT110) || (m == MODEL_WT130) || (m == MODEL_WT110E))
            {
                return true;
            }
            return false;
        }

        public override Int32 open()
        {
            return base.open();
        }
        /// <summary>
        /// Turns command headers back on, the reverse of the header-off setting sent by
        /// initializeConfiguration.
        /// </summary>
        internal override Int32 backupStandby()
        {
            return enableCommandHeader(1);
        }
        
        /// <summary>
        /// Requires an open session and stops at the first failing step, returning its code. Later
        /// steps are then not sent, so a failure can leave the instrument partly configured.
        /// </summary>
        public override Int32 initializeConfiguration()
        {
            Int32 r = 0;

            if (!isOpened())
            {
                return NOT_OPENED;
            }
            r = initializeCommand();
            if (NO_ERROR != r)
            {
                return r;
            }
            r = initializeIntegrate();
            if (NO_ERROR != r)
            {
                return r;
            }
            r = initializeHold();
            if (NO_ERROR != r)
            {
                return r;
            }
            r = initializeFormat();
            if (NO_ERROR != r)
            {
                return r;
            }
            r = initializeEtcetera();
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        private Int32 initializeCommand()
        {
            Int32 r = 0;

            r = enableCommandHeader(0);
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        private Int32 enableCommandHeader(Int32 value)
        {
            // Values 0 and 1 are sent as ":COMM:HEAD 0" and ":COMM:HEAD 1".
            return send(":COMM:HEAD " + value.ToString());
        }
        private Int32 initializeIntegrate()
        {
            Int32 r = 0;
            Int32 s = 0;

            r = recvStatusCondition(ref s);
            if (NO_ERROR != r)
            {
                return r;
            }
            // Integration is stopped only when the ITG bit (mask 2) is set in the condition reply;
            // the reset is sent in both cases.
            if ((s & CONDITION_REGISTER_ITG) != 0)
            {
                r = stopIntegrate();
                if (NO_ERROR != r)
                {
                    return r;
                }
            }
            r = resetIntegrate();
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        private Int32 recvStatusCondition(ref Int32 condition)
        {
            Int32 r = 0;
            String s = String.Empty;

            r = query(":STAT:COND?", ref s);
            if (NO_ERROR != r)
            {
                return r;
            }
            // The reply must be a plain integer; Int32.Parse throws FormatException otherwise. A
            // reply of "3" has both the UPD and ITG bits set.
            condition = Int32.Parse(s);
            return NO_ERROR;
        }
        private Int32 stopIntegrate()
        {
            return send(":INTEG:STOP");
        }
        private Int32 resetIntegrate()
        {
            return send(":INTEG:RES");
        }
        private Int32 initializeHold()
        {
            Int32 r = 0;

            // Sample hold and max hold are both set to "OFF", in that order.
            r = sendSampleHold("OFF");
            if (NO_ERROR != r)
            {
                return r;
            }
            r = sendMaxHold("OFF");
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        private Int32 sendSampleHold(String value)
        {
            return send(":SAMP:HOLD " + value);
        }
        private Int32 sendMaxHold(String value)
        {
            // For the WT1xx group this step reports NO_ERROR without sending anything, so
            // initializeHold still succeeds.
            if (isDefinedModelWT1xx())
            {
                // to avoid the critical error of hard
                return NO_ERROR;
            }
            return send(":CONF:MHOL:STAT " + value);
        }
        private Int32 initializeFormat()
        {
            Int32 r = 0;

            r = sendDisplayResolution(DATA_RESOLUTION);
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        private Int32 sendDisplayResolution(String resolution)
        {
            getDefinedModel();
            // Same skip as in sendMaxHold; the resolution is sent only to other models.
            if (isDefinedModelWT1xx())
            {
                // to avoid the critical error of hard
                return NO_ERROR;
            }
            return send(":DISP:RES " + resolution);
        }
        private Int32 initializeEtcetera()
        {
            Int32 r = 0;

            // Filters the update bit on its falling edge; recvUpdated depends on this when it
            // reads the extended event register.
            r = sendStatusFilter(eConditionRegisterBit.UPD, "FALL");
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        private Int32 sendStatusFilter(eConditionRegisterBit bit, String filter)
        {
            // Filter numbers are one-based while bit positions start at zero, so UPD (0) with
            // "FALL" sends ":STAT:FILT1 FALL".
            return send(":STAT:FILT" + ((Int32)bit + 1).ToString() + " " + filter);
        }

        internal override Int32 selectWiring(String element, cTargetInstrument.eWiringType wiringType)
        {
            Int32 r = 0;

            // WT100 cannot change wiring per element
            if (cTargetInstrument.eWiringType.NONE != wiringType)
            {
                // The element is ignored, and NONE sends nothing yet still returns NO_ERROR;
                // WIRING_CONVERTER comes from the base class.
                r = sendInputWiring(WIRING_CONVERTER[wiringType]);
                if (NO_ERROR != r)
                {
                    return r;
                }
            }
            return NO_ERROR;
        }
        private Int32 sendInputWiring(String function)
        {
            return send(":CONF:WIR " + function);
        }
        internal override Int32 selectMeasurementElement(String element, cTargetInstrument.eMeasurementUnit unit, cTargetInstrument.eMeasurementItem item)
        {
            Int32 r = 0;

            // The three commands go out in this order: input mode, item preset "CLE", then the
            // item switch. With element "2" and ACTIVE_POWER, the last one is
            // ":MEAS:NORM:ITEM:W:ELEM2 1".
            r = sendInputMode(MEASUREMENT_ITEM_CONVERTER[item]);
            if (NO_ERROR != r)
            {
                return r;
            }
            r = sendNumericNormalItemPreset("CLE"); // NORMさせないと測定項目を認識しない
            if (NO_ERROR != r)
            {
                return r;
            }
            r = sendNumericNormalItemElement(element, MEASUREMENT_UNIT_CONVERTER[unit]);
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        internal override Int32 selectMeasurementSigma(String element, cTargetInstrument.eMeasurementUnit unit, cTargetInstrument.eMeasurementItem item)
        {
            Int32 r = 0;

            // Same sequence as selectMeasurementElement, but the last command targets the sigma
            // slot, as in ":MEAS:NORM:ITEM:VA:SIGM 1" for APPARENT_POWER; the element is not used.
            r = sendInputMode(MEASUREMENT_ITEM_CONVERTER[item]);
            if (NO_ERROR != r)
            {
                return r;
            }
            r = sendNumericNormalItemPreset("CLE");
            if (NO_ERROR != r)
            {
                return r;
            }
            r = sendNumericNormalItemSigma(MEASUREMENT_UNIT_CONVERTER[unit]);
            if (NO_ERROR != r)
            {
                return r;
            }
            return NO_ERROR;
        }
        private Int32 sendInputMode(String mode)
        {
            return send(":CONF:MODE " + mode);
        }
        private Int32 sendNumericNormalItemPreset(String preset)
        {
            return send(":MEAS:NORM:ITEM:PRES " + preset);
        }
        private Int32 sendNumericNormalItemElement(String element, String function)
        {
            return send(":MEAS:NORM:ITEM:" + function + ":ELEM" + element + " 1");
        }
        private Int32 sendNumericNormalItemSigma(String function)
        {
            return send(":MEAS:NORM:ITEM:" + function + ":SIGM 1");
        }
        internal override Int32 selectInputVoltageRange(String element, String range)
        {
            // The element is ignored and the range text is sent as given.
            return send(":CONF:VOLT:RANG " + range);
        }
        internal override Int32 selectInputCurrentRange(String element, String range, Boolean external)
        {
            String f = String.Empty;

            // With external set, the range is prefixed by "EXT,", so range "5" becomes
            // ":CONF:CURR:RANG EXT,5".
            if (external)
            {
                f = OPTION_EXTERNAL + ",";
            }
            return send(":CONF:CURR:RANG " + f + range);
        }
        internal override Int32 enterSensorRatio(String element, String ratio)
        {
            // The ratio is applied to all elements, whatever the element argument.
            return sendInputCurrentSensorRatio(ratio);
        }
        private Int32 sendInputCurrentSensorRatio(String ratio)
        {
            return send(":CONF:CURR:ESC:ALL " + ratio);
        }

        internal override Int32 queryInputValue(ref String value)
        {
            // Returns the raw reply text without parsing it.
            return recvNumericNormalValue(ref value);
        }
        private Int32 recvNumericNormalValue(ref String value)
        {
            return query(":MEAS:NORM:VAL?", ref value);
        }
        internal override Int32 recvUpdated(ref Boolean isUpdated)
        {
            Int32 r = 0;
            Int32 s = 0;

            r = recvStatusExtendedRegister(ref s);
            if (NO_ERROR != r)
            {
                return r;
            }
            // Tests the UPD bit (mask 1) of the extended event status register: a reply of "0"
            // gives false and "1" gives true.
            isUpdated = ((s & CONDITION_REGISTER_UPD) != 0);
            return NO_ERROR;
        }
        private Int32 recvStatusExtendedRegister(ref Int32 register)
        {
            Int32 r = 0;
            String s = String.Empty;

            r = query(":STAT:EESR?", ref s);
            if (NO_ERROR != r)
            {
                return r;
            }
            // Same integer parsing rule as recvStatusCondition: a reply that is not a plain
            // integer makes Int32.Parse throw.
            register = Int32.Parse(s);
            return NO_ERROR;
        }
    }
}
