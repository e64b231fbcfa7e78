/*
 * Describes one power-meter family to the calibration framework and drives it through text
 * commands sent with the inherited send and query helpers. The validation methods (isDefined… and
 * isMaximumAllowable…) check requested ranges, levels, rates and ratios against fixed tables, and
 * current checks depend on the 5 A or 50 A element type that the model table gives for each
 * element number. After open, initializeConfiguration puts the meter into a known state: headers,
 * integration, sampling, numeric output format, crest factor and status filter. The select…
 * methods then choose wiring, the measured item, and voltage and current ranges. queryInputValue
 * reads one numeric item, and recvUpdated polls the status register for a fresh update.
 */
using System;

namespace CalibrationClassLibrary
{
    public class cWT1600 : cWTSeries
    {
        #region Definition of 内部定数
        /// <summary>
        /// Bit positions of the condition register; UPD sits at position 0, which matches the
        /// 0x0001 mask that recvUpdated tests and the filter that initializeEtcetera sets with bit
        /// 0.
        /// </summary>
        private enum eConditionRegisterBit
        {
            UPD      =  0 /*UPD bit*/,
            ITG      =  1 /*ITG bit*/,
            ITM      =  2 /*ITM bit*/,
            STR      =  3 /*STR bit*/,
            FOV      =  4 /*FOV bit*/,
            PRN      =  5 /*PRN bit*/,
            ACS      =  6 /*ACS bit*/,
            PLLE     =  7 /*PLLE bit*/,
            OVR1     =  8 /*OVR1 bit*/,
            OVR2     =  9 /*OVR2 bit*/,
            OVR3     = 10 /*OVR3 bit*/,
            OVR4     = 11 /*OVR4 bit*/,
            OVR5     = 12 /*OVR5 bit*/,
            OVR6     = 13 /*OVR6 bit*/,
            OVRM     = 14 /*OVRM bit*/,
            POV      = 15 /*POV bit*/,
        }
        #endregion
        #region Definition of 内部定数
        /// <summary>
        /// Series name sent with :SYST:COMM:COMM during initializeCommand, through
        /// getDefinedSeries.
        /// </summary>
        internal const string SERIES_WT1600      = "WT1600";

        /// <summary>
        /// Model numbers that key ELEMENT_TYPE_CONVERTER; in every row of that table the suffix's
        /// first digit equals the count of 5 A elements and the second digit the count of 50 A
        /// elements, so "760101-12" has one 5 A element followed by two 50 A elements.
        /// </summary>
        internal const string MODEL_760101_01 = "760101-01";
        internal const string MODEL_760101_10 = "760101-10";
        internal const string MODEL_760101_02 = "760101-02";
        internal const string MODEL_760101_11 = "760101-11";
        internal const string MODEL_760101_20 = "760101-20";
        internal const string MODEL_760101_03 = "760101-03";
        internal const string MODEL_760101_12 = "760101-12";
        internal const string MODEL_760101_21 = "760101-21";
        internal const string MODEL_760101_30 = "760101-30";
        internal const string MODEL_760101_04 = "760101-04";
        internal const string MODEL_760101_13 = "760101-13";
        internal const string MODEL_760101_22 = "760101-22";
        internal const string MODEL_760101_31 = "760101-31";
        internal const string MODEL_760101_40 = "760101-40";
        internal const string MODEL_760101_05 = "760101-05";
        internal const string MODEL_760101_14 = "760101-14";
        internal const string MODEL_760101_23 = "760101-23";
        internal const string MODEL_760101_32 = "760101-32";
        internal const string MODEL_760101_41 = "760101-41";
        internal const string MODEL_760101_50 = "760101-50";
        internal const string MODEL_760101_06 = "760101-06";
        internal const string MODEL_760101_15 = "760101-15";
        internal const string MODEL_760101_24 = "760101-24";
        internal const string MODEL_760101_33 = "760101-33";
        internal const string MODEL_760101_42 = "760101-42";
        internal const string MODEL_760101_51 = "760101-51";
        internal const string MODEL_760101_60 = "760101-60";

        /// <summary>
        /// Upper limits used by the isMaximumAllowable… checks; a level equal to a limit is still
        /// accepted, because each check fails only when the limit is strictly below the level.
        /// </summary>
        private const double MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL			  = 1100.0;
        private const double MAXIMUM_ALLOWABLE_CURRENT_LEVEL_5A			  =    7.0;
        private const double MAXIMUM_ALLOWABLE_CURRENT_LEVEL_50A		  =   55.0;
        private const double MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES		  =    5.0;

        /// <summary>
        /// Inclusive bounds for isDefinedSensorRatio, so 0.0000001 and 99.9999999 themselves pass.
        /// </summary>
        private const double MAX_SENSOR_RATIO                             = 99.9999999;
        private const double MIN_SENSOR_RATIO                             = 0.0000001;

        private const string OPTION_EXTERNAL                              = "EX";
        private const string OPTION_EXTERNAL1                             = "EX1";
        private const string OPTION_EXTERNAL2                             = "EX2";
        private const string OPTION_EXTERNAL3                             = "EX3";
        private const string OPTION_EXTERNAL4                             = "EX4";
        private const string OPTION_EXTERNAL5                             = "EX5";
        private const string OPTION_EXTERNAL6                             = "EX6";

        /// <summary>
        /// ASCII numeric output with one item: DATA_INDEX is both the item count sent in
        /// initializeFormat and the item slot filled by selectMeasurementElement, so the value
        /// query returns a single value.
        /// </summary>
        private const string DATA_FORMAT_TYPE_ASCII                       = "ASC";
        private const int DATA_INDEX                                      = 1;
        private const int DATA_RESOLUTION                                 = 5;

        private const int MAX_ELEMENT_NO         = 6;
        private const int MIN_ELEMENT_NO         = 1;

        /// <summary>
        /// Mask for bit 0 of the extended event register read in recvUpdated; 0x0001 is 1 shifted
        /// left by the UPD position.
        /// </summary>
        private const int CONDITION_REGISTER_UPD = 0x0001;
        #endregion
        #region Definition of メンバー変数
        /// <summary>
        /// Remote interfaces offered for this series, exposed by index through
        /// getEnabledRemoteInterfaceCount and getEnabledRemoteInterface.
        /// </summary>
        private readonly cInstrument.eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE = new cInstrument.eRemoteInterface[] {
            cInstrument.eRemoteInterface.NONE,
            cInstrument.eRemoteInterface.GPIB,
            cInstrument.eRemoteInterface.RS232,
        };
                                                
        /// <summary>
        /// Baud rates offered for RS232, from 1200 to 19200; getEnabledRS232BoudRate indexes this
        /// array directly, so an index outside 0 to 4 throws.
        /// </summary>
        private readonly cInstrumentSub.eRS232BoudRate[] ENABLED_RS232_BOUD_RATE_TABLE = new cInstrumentSub.eRS232BoudRate[] {
            cInstrumentSub.eRS232BoudRate.___1200BPS, 
            cInstrumentSub.eRS232BoudRate.___2400BPS, 
            cInstrumentSub.eRS232BoudRate.___4800BPS, 
            cInstrumentSub.eRS232BoudRate.___9600BPS, 
            cInstrumentSub.eRS232BoudRate.__19200BPS, 
        };

        /// <summary>
        /// Image file per remote interface; its keys are the same three interfaces as
        /// ENABLED_REMOTE_INTERFACE_TABLE, and looking up any other interface throws
        /// KeyNotFoundException.
        /// </summary>
        protected readonly System.Collections.Generic.Dictionary<cInstrument.eRemoteInterface, string>
                    WT1600_REMOTE_INTERFACE_IMAGE_FILE_NAME_TABLE = new System.Collections.Generic.Dictionary<cInstrument.eRemoteInterface, string>() {
			{ cInstrument.eRemoteInterface.NONE , "WT1600_NONE.png" },
			{ cInstrument.eRemoteInterface.GPIB , "WT1600_GPIB.png" },
			{ cInstrument.eRemoteInterface.RS232, "WT1600_RS232.png"},
        };
        /// <summary>
        /// Sampling rates accepted by isDefinedSamplingRate, compared with tolerance rather than
        /// exact equality.
        /// </summary>
        private readonly double[] DEFINED_SAMPLING_RATE_TABLE = new double[] {
            0.05,
            0.1,
            0.2,
            0.5,
            1.0,
            2.0,
            5.0,
        };
        /// <summary>
        /// Current ranges in ascending order; CURRENT_RANGE_CONVERTER gives each one its value in
        /// amperes.
        /// </summary>
        protected enum eCurrentRange
        {
            ___10mA,
            ___20mA,
            ___50mA,
            __100mA,
            __200mA,
            __500mA,
            ____1_A,
            ____2_A,
            ____5_A,
            ___10_A,
            ___20_A,
            ___50_A,
        }
        
        /// <summary>
        /// Voltage range to volts; it has an entry for every eVoltageRange value, so
        /// isDefinedVoltageRange can index it for each enum value without a missing key.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<eVoltageRange, double> VOLTAGE_RANGE_CONVERTER = new System.Collections.Generic.Dictionary<eVoltageRange, double>() {
            { eVoltageRange._1500mV, 1.5  },
            { eVoltageRange.____3_V, 3.0  },
            { eVoltageRange.____6_V, 6.0  },
            { eVoltageRange.___10_V, 10.0 },
            { eVoltageRange.___15_V, 15.0 },
            { eVoltageRange.___30_V, 30.0 },
            { eVoltageRange.___60_V, 60.0 },
            { eVoltageRange.__100_V, 100.0 },
            { eVoltageRange.__150_V, 150.0 },
            { eVoltageRange.__300_V, 300.0 },
            { eVoltageRange.__600_V, 600.0 },
            { eVoltageRange._1000_V, 1000.0 },
        };

        protected readonly System.Collections.Generic.Dictionary<eCurrentRange, double> CURRENT_RANGE_CONVERTER = new System.Collections.Generic.Dictionary<eCurrentRange, double>() {
            { eCurrentRange.___10mA, 0.01 },
            { eCurrentRange.___20mA, 0.02 },
            { eCurrentRange.___50mA, 0.05 },
            { eCurrentRange.__100mA, 0.1 },
            { eCurrentRange.__200mA, 0.2 },
            { eCurrentRange.__500mA, 0.5 },
            { eCurrentRange.____1_A, 1.0 },
            { eCurrentRange.____2_A, 2.0 },
            { eCurrentRange.____5_A, 5.0 },
            { eCurrentRange.___10_A, 10.0 },
            { eCurrentRange.___20_A, 20.0 },
            { eCurrentRange.___50_A, 50.0 },
        };
        /// <summary>
        /// Ranges accepted for a 5 A element, from 10 mA to 5 A.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeFor5A = new eCurrentRange[] {
            eCurrentRange.___10mA,
            eCurrentRange.___20mA,
            eCurrentRange.___50mA,
            eCurrentRange.__100mA,
            eCurrentRange.__200mA,
            eCurrentRange.__500mA,
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A,
        };
        
        /// <summary>
        /// Ranges accepted for a 50 A element, from 1 A to 50 A; 1, 2 and 5 A are shared with the 5
        /// A list, so a 2.0 A range passes for either element type, while 10.0 passes only on a 50
        /// A element.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeFor50A = new eCurrentRange[] {
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A,
            eCurrentRange.___10_A,
            eCurrentRange.___20_A,
            eCurrentRange.___50_A,
        };
        /// <summary>
        /// Sensor range to volts, from 0.05 to 10.0; the entries match ENABLED_SENSOR_RANGE_EX one
        /// for one.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<eSensorRange, double> SENSOR_RANGE_CONVERTER = new System.Collections.Generic.Dictionary<eSensorRange, double>() {
            { eSensorRange.___50mV, 0.05 },
            { eSensorRange.__100mV, 0.1 },
            { eSensorRange.__200mV, 0.2 },
            { eSensorRange.__500mV, 0.5 },
            { eSensorRange.____1_V, 1.0 },
            { eSensorRange.____2_V, 2.0 },
            { eSensorRange.____5_V, 5.0 },
            { eSensorRange.___10_V, 10.0 },
        };
        private readonly eSensorRange[] ENABLED_SENSOR_RANGE_EX = new eSensorRange[] {
            eSensorRange.___50mV,
            eSensorRange.__100mV,
            eSensorRange.__200mV,
            eSensorRange.__500mV,
            eSensorRange.____1_V,
            eSensorRange.____2_V,
            eSensorRange.____5_V,
            eSensorRange.___10_V,
        };

        /// <summary>
        /// Function names sent as the numeric item for RMS measurements; the power and phase names
        /// are the same in all three tables, and only the voltage and current names change with the
        /// measurement item.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASURED_VALUE_CONVERTER_ForRMS = new System.Collections.Generic.Dictionary<cTargetInstrument.eMeasurementUnit, string>() {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE          , "URMS" },
            { cTargetInstrument.eMeasurementUnit.CURRENT          , "IRMS" },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER     , "P"    },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER   , "Q"    },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER   , "S"    },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE , "PHI"  },
        };
        private readonly System.Collections.Generic.Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASURED_VALUE_CONVERTER_ForDC  = new System.Collections.Generic.Dictionary<cTargetInstrument.eMeasurementUnit, string>() {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE          , "UDC" },
            { cTargetInstrument.eMeasurementUnit.CURRENT          , "IDC" },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER     , "P"   },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER   , "Q"   },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER   , "S"   },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE , "PHI" },
        };
        private readonly System.Collections.Generic.Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASURED_VALUE_CONVERTER_ForMEAN = new System.Collections.Generic.Dictionary<cTargetInstrument.eMeasurementUnit, string>() {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE          , "UMN" },
            { cTargetInstrument.eMeasurementUnit.CURRENT          , "IMN" },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER     , "P"   },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER   , "Q"   },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER   , "S"   },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE , "PHI" },
        };
        /// <summary>
        /// Current input type of an element; _Blank marks an element the model does not have.
        /// </summary>
        protected enum eElementType
        {
            _Blank,
            ___5_A,
            __50_A,
        }
        /// <summary>
        /// Element types per model, indexed by element number: slot 0 is always _Blank so elements
        /// 1 to 6 index directly, and unfitted elements are _Blank, for example "760101-02" has 50
        /// A elements at 1 and 2 only.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, eElementType[]> ELEMENT_TYPE_CONVERTER = new System.Collections.Generic.Dictionary<string, eElementType[]>() {
            { MODEL_760101_01, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType._Blank , eElementType._Blank , eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_10, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType._Blank , eElementType._Blank , eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_02, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_11, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_20, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType._Blank , eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_03, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_12, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_21, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_30, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank , eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_04, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_13, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_22, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_31, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_40, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank , eElementType._Blank  } },
            { MODEL_760101_05, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank  } },
            { MODEL_760101_14, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank  } },
            { MODEL_760101_23, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank  } },
            { MODEL_760101_32, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank  } },
            { MODEL_760101_41, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank  } },
            { MODEL_760101_50, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank  } },
            { MODEL_760101_06, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_760101_15, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_760101_24, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_760101_33, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_760101_42, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_760101_51, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A } },
            { MODEL_760101_60, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A } },
        };
        #endregion
        /// <summary>
        /// Sets the connected serial number as settable when the object is built, through the
        /// inherited setter.
        /// </summary>
        public cWT1600() { this.setSettableConnectedSerialNumber(true); }
        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i) { return this.WT1600_REMOTE_INTERFACE_IMAGE_FILE_NAME_TABLE[i]; }
        
        /// <summary>
        /// Returns true when the rate lies within isAllowableError of any entry in
        /// DEFINED_SAMPLING_RATE_TABLE, and false otherwise, including for rates between table
        /// entries.
        /// </summary>
        internal override bool isDefinedSamplingRate(double rate)
        {
            foreach (double definedRate in this.DEFINED_SAMPLING_RATE_TABLE) {
                if (isAllowableError(rate, definedRate)) { return true; }
            }
            return false;
        }

        /// <summary>
        /// An element counts as defined when the current model gives it a 5 A or 50 A type; numbers
        /// outside 1 to 6 come back as _Blank from getElementCurrentType and so are rejected.
        /// </summary>
        internal override bool isDefinedElement(int element)
        {
            bool result = false;
            if (getElementCurrentType(element) != eElementType._Blank)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Sigma (summed element) measurement is not offered, which matches selectMeasurementSigma
        /// returning NOT_SUPPORTED.
        /// </summary>
        internal override bool isDefinedElementSigma() { return false; }

        /// <summary>
        /// Accepts any voltage range within tolerance of one of the twelve values from 1.5 V to
        /// 1000 V; the element string is not consulted, so every element has the same set of
        /// ranges.
        /// </summary>
        internal override bool isDefinedVoltageRange(string element, double range)
        {
            foreach (eVoltageRange voltageRange in Enum.GetValues(typeof(eVoltageRange)))
            {
                if (isAllowableError(range, this.VOLTAGE_RANGE_CONVERTER[voltageRange])) return true;
            }

            return false;
        }

        /// <summary>
        /// Fails only when the level exceeds 1100.0; the element and range are not used, so 1100.0
        /// passes on any range.
        /// </summary>
        internal override bool isMaximumAllowableVoltageLevel(string element, double range, double level)
        {
            return (MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL < level) ? false : true;
        }

        /// <summary>
        /// Resolves the element to its current type and accepts the range only if it matches,
        /// within tolerance, a range in the list for that type; a blank or out-of-range element
        /// falls through to false.
        /// </summary>
        internal override bool isDefinedCurrentRange(string element, double range)
        {
            int elementNo = 1;
            // A non-numeric element string is rejected before any table lookup.
            if (!int.TryParse(element, out elementNo)) return false;

            eElementType elementType = this.getElementCurrentType(elementNo);
            if (elementType == eElementType.___5_A)
            {
                foreach (eCurrentRange currentRange in this.enabledCurrentRangeFor5A)
                {
                    if (isAllowableError(range, this.CURRENT_RANGE_CONVERTER[currentRange])) return true;
                }
            }
            else if (elementType == eElementType.__50_A)
            {
                foreach (eCurrentRange currentRange in this.enabledCurrentRangeFor50A)
                {
                    if (isAllowableError(range, this.CURRENT_RANGE_CONVERTER[currentRange])) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The limit depends only on the element type: a 5 A element accepts up to 7.0 and a 50 A
        /// element up to 55.0, whatever the range. A blank element, or an element string that does
        /// not parse, returns false.
        /// </summary>
        internal override bool isMaximumAllowableCurrentLevel(string element, double range, double level)
        {
            int elementNo = 1;
            if (!int.TryParse(element, out elementNo)) return false;

            eElementType elementType = this.getElementCurrentType(elementNo);
            if (elementType == eElementType.___5_A)
            {
                return (MAXIMUM_ALLOWABLE_CURRENT_LEVEL_5A < level) ? false : true;
            }
            else if (elementType == eElementType.__50_A)
            {
                return (MAXIMUM_ALLOWABLE_CURRENT_LEVEL_50A < level) ? false : true;
            }

            return false;
        }

        /// <summary>
        /// Maps an element number to its current type for the model returned by getDefinedModel.
        /// The bounds check runs first, so invalid numbers return _Blank without a model lookup.
        /// For numbers 1 to 6, the model must be one of the ELEMENT_TYPE_CONVERTER keys, otherwise
        /// the dictionary indexer throws KeyNotFoundException.
        /// </summary>
        protected virtual eElementType getElementCurrentType(int element)
        {
            if (element < MIN_ELEMENT_NO || element > MAX_ELEMENT_NO) return eElementType._Blank;
            string model = this.getDefinedModel();
            // Element number 3 on model "760101-21" reads slot 3 of that row and yields __50_A.
            return this.ELEMENT_TYPE_CONVERTER[model][element];
        }

        /// <summary>
        /// The same eight sensor ranges apply to every element, so the element argument is not
        /// used.
        /// </summary>
        internal override bool isDefinedSensorRange(string element, double range)
        {
            foreach (eSensorRange sensorRange in this.ENABLED_SENSOR_RANGE_EX)
            {
                if (isAllowableError(range, this.SENSOR_RANGE_CONVERTER[sensorRange])) return true;
            }

            return false;
        }

        /// <summary>
        /// Allows a sensor level up to five times the range: with a range of 0.5 V, 2.5 passes and
        /// 2.6 fails.
        /// </summary>
        internal override bool isMaximumAllowableSensorLevel(string element, double range, double level)
        {
            return ((range * MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES) < level) ? false : true;
        }

        /// <summary>
        /// Rejects ratios outside the inclusive bounds MIN_SENSOR_RATIO to MAX_SENSOR_RATIO, so 0.0
        /// and 100.0 both return false.
        /// </summary>
        internal override bool isDefinedSensorRatio(string element, double ratio)
        {
            if ((ratio < MIN_SENSOR_RATIO) ||
                (MAX_SENSOR_RATIO < ratio))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// External sensor input is reported as available, which lets callers use the SENS terminal
        /// path in selectInputCurrentRange.
        /// </summary>
        internal override bool isDefinedExternalOption() { return true; }

        /// <summary>
        /// Virtual so a derived series can send its own command type in initializeCommand.
        /// </summary>
        protected virtual string getDefinedSeries() { return cWT1600.SERIES_WT1600; }
        public override int getEnabledRemoteInterfaceCount() { return this.ENABLED_REMOTE_INTERFACE_TABLE.Length; }
        public override cInstrument.eRemoteInterface getEnabledRemoteInterface(int index) { return this.ENABLED_REMOTE_INTERFACE_TABLE[index]; }
        public override int getEnabledRS232BoudRateCount() { return this.ENABLED_RS232_BOUD_RATE_TABLE.Length; }
        public override cInstrumentSub.eRS232BoudRate getEnabledRS232BoudRate(int index) { return this.ENABLED_RS232_BOUD_RATE_TABLE[index]; }
        /// <summary>
        /// Opens the connection through the base class and then turns response headers off with
        /// :COMM:HEAD 0. The first non-zero code is returned as is, so a failed base open sends
        /// nothing further.
        /// </summary>
        public override int open()
        {
            int errorCode = 0;

            errorCode = base.open();
            if (errorCode != 0) return errorCode;

            errorCode = enableCommandHeader(0);
            if (errorCode != 0) return errorCode;

            return 0;
        }

        /// <summary>
        /// Turns response headers back on with :COMM:HEAD 1, which undoes the header setting made
        /// by open and initializeCommand.
        /// </summary>
        internal override int backupStandby() { return enableCommandHeader(1); }

        /// <summary>
        /// Requires an open connection and returns NOT_OPENED otherwise. The five steps run in a
        /// fixed order and stop at the first non-zero code, so settings sent by earlier steps stay
        /// applied on the instrument after a later failure.
        /// </summary>
        public override int initializeConfiguration()
        {
            int errorCode = 0;

            if (!this.isOpened()) return cInstrument.NOT_OPENED;

            errorCode = initializeCommand();                    if (errorCode != 0) return errorCode;
            errorCode = initializeIntegrate();                  if (errorCode != 0) return errorCode;
            errorCode = initializeSample();                     if (errorCode != 0) return errorCode;
            errorCode = initializeFormat();                     if (errorCode != 0) return errorCode;
            errorCode = initializeEtcetera();                   if (errorCode != 0) return errorCode;

            return 0;
        }

        /// <summary>
        /// Sends the header-off command again before the series command type, so a reused
        /// connection also gets bare replies.
        /// </summary>
        private int initializeCommand()
        {
            int errorCode = 0;

            errorCode = enableCommandHeader(0);                         if (errorCode != 0) return errorCode;
            errorCode = sendSystemCommandType(getDefinedSeries());      if (errorCode != 0) return errorCode;

            return 0;
        }

        private int enableCommandHeader(int value)                      { return send(":COMM:HEAD " + value.ToString()); }

        private int sendSystemCommandType(string type)                  { return send(":SYST:COMM:COMM " + type); }

        /// <summary>
        /// Asks for the integration state and stops integration only when the reply is exactly
        /// "STAR", then always resets it. Any other reply, including one with extra text, skips the
        /// stop step and goes straight to the reset.
        /// </summary>
        private int initializeIntegrate()
        {
            int errorCode = 0;

            string integrateState = string.Empty;
            errorCode = recvIntegrateState(ref integrateState); 										if (errorCode != 0) return errorCode;
            if (integrateState == "STAR") {
            errorCode = stopIntegrate();                                                                if (errorCode != 0) return errorCode;
            }

            errorCode = resetIntegrate();                                                               if (errorCode != 0) return errorCode;

            return 0;
        }

        private int recvIntegrateState(ref string value)                { return query(":INTEG:STAT?", ref value); }

        private int stopIntegrate()                                     { return send(":INTEG:STOP"); }

        private int resetIntegrate()                                    { return send(":INTEG:RES"); }

        /// <summary>
        /// Clears both hold modes so readings keep updating, then sends the sampling rate string
        /// returned by getSamplingRate.
        /// </summary>
        private int initializeSample()
        {
            int errorCode = 0;

            errorCode = sendHold("OFF");                                    if (errorCode != 0) return errorCode;
            errorCode = sendMaxHold("OFF");                                 if (errorCode != 0) return errorCode;
            errorCode = sendSampleRate(this.getSamplingRate());             if (errorCode != 0) return errorCode;

            return 0;
        }

        private int sendHold(string value)                              { return send(":HOLD " + value); }

        private int sendMaxHold(string value)                           { return send(":MEAS:MHOL " + value); }

        private int sendSampleRate(string rate)                         { return send(":RATE " + rate); }

        /// <summary>
        /// Sets ASCII output and one numeric item, so the single value query reads back just the
        /// item set by selectMeasurementElement.
        /// </summary>
        private int initializeFormat()
        {
            int errorCode = 0;

            errorCode = sendNumericFormat(cWT1600.DATA_FORMAT_TYPE_ASCII);	                            if (errorCode != 0) return errorCode;
            errorCode = sendNumericNormalNumber(DATA_INDEX);                                            if (errorCode != 0) return errorCode;

            return 0;
        }

        private int sendNumericFormat(string format)                    { return send(":NUM:FORM " + format); }

        private int sendNumericNormalNumber(int number)                 { return send(":NUM:NORM:NUM " + number.ToString()); }

        /// <summary>
        /// Sets the default crest factor and a falling-edge filter on status bit 0, the UPD bit
        /// that recvUpdated reads.
        /// </summary>
        private int initializeEtcetera()
        {
            int errorCode = 0;

            errorCode = sendCrestFactor(DEFAULT_CREST_FACTOR_VALUE);                                 if (errorCode != 0) return errorCode;
            errorCode = sendStatusFilter(0, "FALL");                        if (errorCode != 0) return errorCode;

            return 0;
        }

        private int sendCrestFactor(int crestFactor)                    { return send(":INP:CFAC " + crestFactor.ToString()); }

        /// <summary>
        /// Filters are numbered from 1 in the command while bits count from 0, so bit 0 sends
        /// ":STAT:FILT1 FALL".
        /// </summary>
        private int sendStatusFilter(int bit, string filter)            { return send(":STAT:FILT" + (bit + 1).ToString() + " " + filter); }

        /// <summary>
        /// Wiring type NONE sends nothing and returns 0; any other type is translated through the
        /// inherited WIRING_CONVERTER and sent as :INP:WIR. The element argument is not used,
        /// because the wiring command applies to the whole instrument.
        /// </summary>
        internal override int selectWiring(string element, cTargetInstrument.eWiringType wiringType)
        {
            int errorCode = 0;

            if (wiringType != cTargetInstrument.eWiringType.NONE)
            {
                errorCode = sendInputWiring(this.WIRING_CONVERTER[wiringType]);  if (errorCode != 0) return errorCode;
            }

            return 0;
        }

        private int sendInputWiring(string wiring) { return send(":INP:WIR " + wiring); }

        /// <summary>
        /// Chooses the function-name table by measurement item (RMS, DC or MEAN); any other item
        /// returns NOT_SUPPORTED before anything is sent. The function then goes to numeric item
        /// slot 1, so for an RMS voltage on element "1" the command is ":NUM:NORM:ITEM1 URMS,1".
        /// </summary>
        internal override int selectMeasurementElement(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item)
        {
            int errorCode = 0;
            System.Collections.Generic.Dictionary<cTargetInstrument.eMeasurementUnit, string> ITEM_FUNCTION_CONVERTER;
            if (item == cTargetInstrument.eMeasurementItem.RMS)
            {
                ITEM_FUNCTION_CONVERTER = this.MEASURED_VALUE_CONVERTER_ForRMS;
            }
            else if (item == cTargetInstrument.eMeasurementItem.DC)
            {
                ITEM_FUNCTION_CONVERTER = this.MEASURED_VALUE_CONVERTER_ForDC;
            }
            else if (item == cTargetInstrument.eMeasurementItem.MEAN)
            {
                ITEM_FUNCTION_CONVERTER = this.MEASURED_VALUE_CONVERTER_ForMEAN;
            }
            else
            {
                return cInstrument.NOT_SUPPORTED;
            }

            errorCode = sendNumericNormalItem(DATA_INDEX, element, ITEM_FUNCTION_CONVERTER[type]);              if (errorCode != 0) return errorCode;

            // Apparent power also needs the S formula that matches the item, sent only after the
            // numeric item has been set successfully.
            if (type == cTargetInstrument.eMeasurementUnit.APPARENT_POWER)
            {
                errorCode = sendSFormula(this.MEASUREMENT_ITEM_2_S_FORMULA_TABLE[item]);                        if (errorCode != 0) return errorCode;
            }

            return 0;
        }

        /// <summary>
        /// Sigma measurement is not offered, in line with isDefinedElementSigma.
        /// </summary>
        internal override int selectMeasurementSigma(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item) { return cInstrument.NOT_SUPPORTED; }

        /// <summary>
        /// Item and element are joined as "function,element" after the item number.
        /// </summary>
        private int sendNumericNormalItem(int index, string element, string function)
        { return send(":NUM:NORM:ITEM" + index.ToString() + " " + function + "," + element); }

        private int sendSFormula(string item)                   { return send(":MEAS:SFOR " + item); }

        /// <summary>
        /// Sends the range string unchanged for the given element, so it must already be in the
        /// form the instrument accepts.
        /// </summary>
        internal override int selectInputVoltageRange(string element, string range) { return send(":INP:VOLT:RANG:ELEM" + element + " " + range); }
                                                                                   
        /// <summary>
        /// Chooses the current input terminal first: SENS when an external sensor is used and DIR
        /// for direct input. The range is sent only if the terminal command returns 0.
        /// </summary>
        internal override int selectInputCurrentRange(string element, string range, bool external)
        {
            int errorCode = 0;

            string shunt = string.Empty;
            if (external)
            {
                shunt = "SENS";
            }
            else
            {
                shunt = "DIR";
            }
            errorCode =  send(":INP:CURR:TERM:ELEM" + element + " " + shunt);                                       if (errorCode != 0) return errorCode;

            return                                      send(":INP:CURR:RANG:ELEM" + element + " " + range);
        }

        /// <summary>
        /// The ratio string goes to the element's current sensor ratio command unchanged; its
        /// numeric bounds are checked separately by isDefinedSensorRatio.
        /// </summary>
        internal override int enterSensorRatio(string element, string ratio)                                           { return sendInputCurrentSensorRatio(element, ratio); }

        private int sendInputCurrentSensorRatio(string element, string ratio)                                          { return send(":INP:CURR:SRAT:ELEM" + element + " " + ratio); }

        /// <summary>
        /// Reads the numeric values as one ASCII string; with the item count set to 1 by
        /// initializeFormat, it holds the single selected item.
        /// </summary>
        internal override int queryInputValue(ref string value)                 { return recvNumericNormalValue(ref value); }

        private int recvNumericNormalValue(ref string value)                    { return query(":NUM:NORM:VAL?", ref value); }

        /// <summary>
        /// Reads the extended event register and reports isUpdated as true when bit 0 (UPD) is set.
        /// The flag is left unchanged when the query fails.
        /// </summary>
        internal override int recvUpdated(ref bool isUpdated)
        {
            int errorCode = 0;

            int register = 0;
            errorCode = recvStatusExtendedRegister(ref register); if (errorCode != 0) return errorCode;
            isUpdated = ((register & CONDITION_REGISTER_UPD) != 0);

            return 0;
        }

        /// <summary>
        /// Queries :STAT:EESR? and parses the reply as a decimal integer; int.Parse throws
        /// FormatException if the reply is not a bare integer, for example one that still carries a
        /// header.
        /// </summary>
        private int recvStatusExtendedRegister(ref int register)
        {
            int errorCode = 0;

            string stringValue = string.Empty;
            errorCode = this.query(":STAT:EESR?", ref stringValue); if (errorCode != 0) return errorCode;
            register = int.Parse(stringValue);
            return 0;
        }

        /// <summary>
        /// Voltage ranges from 1.5 V to 1000 V; each is mapped to volts in VOLTAGE_RANGE_CONVERTER,
        /// which isDefinedVoltageRange walks by enum value.
        /// </summary>
        private enum eVoltageRange
        {
            _1500mV,
            ____3_V,
            ____6_V,
            ___10_V,
            ___15_V,
            ___30_V,
            ___60_V,
            __100_V,
            __150_V,
            __300_V,
            __600_V,
            _1000_V,
        }

        /// <summary>
        /// Sensor input ranges from 50 mV to 10 V, mapped to volts by SENSOR_RANGE_CONVERTER.
        /// </summary>
        private enum eSensorRange
        {
            ___50mV,
            __100mV,
            __200mV,
            __500mV,
            ____1_V,
            ____2_V,
            ____5_V,
            ___10_V,
        }
    }
}
