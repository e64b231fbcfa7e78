/*
 * Describes one family of power-analyser models to the calibration framework. It checks requested
 * ranges, levels, ratios and sampling rates against fixed tables and against a per-model element
 * layout before any setting is applied. It then drives the device with text commands through the
 * inherited send and query calls. open must succeed before initializeConfiguration, which rejects
 * a closed instrument and then runs its setup steps in a fixed order. The numeric item slot that
 * selectMeasurementElement fills is the same DATA_INDEX slot that the format step enables and that
 * queryInputValue reads back. Every command helper returns the inherited error code, and callers
 * stop at the first code that is not NO_ERROR.
 */
using System;
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// This class is representing Yokogawa WT1800 series instrument.
    /// </summary>
    public class cWT1800 : cWTSeries
    {
        /// <summary>
        /// Series identifier returned by getDefinedSeries. The MODEL_ constants that follow are the
        /// keys of ELEMENT_TYPE_CONVERTER, so a model string must match one of them exactly for the
        /// element lookups to work.
        /// </summary>
        internal const string SERIES_WT1800 = "WT1800";
        internal const string MODEL_WT1801_01 = "WT1801-01";
        internal const string MODEL_WT1801_10 = "WT1801-10";
        internal const string MODEL_WT1802_02 = "WT1802-02";
        internal const string MODEL_WT1802_11 = "WT1802-11";
        internal const string MODEL_WT1802_20 = "WT1802-20";
        internal const string MODEL_WT1803_03 = "WT1803-03";
        internal const string MODEL_WT1803_12 = "WT1803-12";
        internal const string MODEL_WT1803_21 = "WT1803-21";
        internal const string MODEL_WT1803_30 = "WT1803-30";
        internal const string MODEL_WT1804_04 = "WT1804-04";
        internal const string MODEL_WT1804_13 = "WT1804-13";
        internal const string MODEL_WT1804_22 = "WT1804-22";
        internal const string MODEL_WT1804_31 = "WT1804-31";
        internal const string MODEL_WT1804_40 = "WT1804-40";
        internal const string MODEL_WT1805_05 = "WT1805-05";
        internal const string MODEL_WT1805_14 = "WT1805-14";
        internal const string MODEL_WT1805_23 = "WT1805-23";
        internal const string MODEL_WT1805_32 = "WT1805-32";
        internal const string MODEL_WT1805_41 = "WT1805-41";
        internal const string MODEL_WT1805_50 = "WT1805-50";
        internal const string MODEL_WT1806_06 = "WT1806-06";
        internal const string MODEL_WT1806_15 = "WT1806-15";
        internal const string MODEL_WT1806_24 = "WT1806-24";
        internal const string MODEL_WT1806_33 = "WT1806-33";
        internal const string MODEL_WT1806_42 = "WT1806-42";
        internal const string MODEL_WT1806_51 = "WT1806-51";
        internal const string MODEL_WT1806_60 = "WT1806-60";

        /// <summary>
        /// Upper voltage limit used by isMaximumAllowableVoltageLevel for every element and range.
        /// A level equal to the limit still passes.
        /// </summary>
        const double MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL = 1100;
        /// <summary>
        /// Current limits chosen by element type in isMaximumAllowableCurrentLevel: 7 for a 5 A
        /// element and 55 for a 50 A element, both inclusive.
        /// </summary>
        const double MAXIMUM_ALLOWABLE_CURRENT_LEVEL_5A = 7;
        const double MAXIMUM_ALLOWABLE_CURRENT_LEVEL_50A = 55;
        /// <summary>
        /// Multiplier applied to the selected sensor range. For example, a 2 V range allows levels
        /// up to 10 V.
        /// </summary>
        const double MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES = 5;

        /// <summary>
        /// Inclusive bounds checked by isDefinedSensorRatio. A ratio of exactly 0.0000001 or
        /// 99.9999999 is accepted.
        /// </summary>
        const double MAX_SENSOR_RATIO = 99.9999999;
        const double MIN_SENSOR_RATIO = 0.0000001;

        const string OPTION_EXTERNAL = "EX";
        /// <summary>
        /// isDefinedExternalOption treats the installed options as present when any of these
        /// strings occurs anywhere in the option text.
        /// </summary>
        const string OPTION_EXTERNAL1 = "EX1";
        const string OPTION_EXTERNAL2 = "EX2";
        const string OPTION_EXTERNAL3 = "EX3";
        const string OPTION_EXTERNAL4 = "EX4";
        const string OPTION_EXTERNAL5 = "EX5";
        const string OPTION_EXTERNAL6 = "EX6";

        /// <summary>
        /// Format constants sent by initializeFormat. DATA_INDEX is also the item slot written by
        /// selectMeasurementElement, which ties the measured item to the single value that
        /// queryInputValue reads.
        /// </summary>
        const string DATA_FORMAT_TYPE_ASCII = "ASC";
        const int DATA_INDEX = 1;
        const int DATA_RESOLUTION = 5;
        /// <summary>
        /// Valid element numbers run from 1 to 6. getElementCurrentType returns _Blank outside this
        /// range before it indexes the seven-entry layout arrays.
        /// </summary>
        protected const int MAX_ELEMENT_NO = 6;
        protected const int MIN_ELEMENT_NO = 1;

        /// <summary>
        /// Mask for bit 0 of the extended event register. It matches the zero position of UPD in
        /// eConditionRegisterBit and is tested by recvUpdated.
        /// </summary>
        const int CONDITION_REGISTER_UPD = 1;

        /// <summary>
        /// Order here defines the index used by getEnabledRemoteInterface. Indexes 0 to 3 are
        /// valid, and anything else throws IndexOutOfRangeException.
        /// </summary>
        readonly cInstrument.eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE =
        {
            cInstrument.eRemoteInterface.NONE,
            cInstrument.eRemoteInterface.USBTMC,
            cInstrument.eRemoteInterface.GPIB,
            cInstrument.eRemoteInterface.VXI11,
        };

        /// <summary>
        /// Maps each enabled interface to its picture file. An interface missing from this table
        /// makes convertRemoteInterface2ImageFileName throw KeyNotFoundException.
        /// </summary>
        protected readonly Dictionary<cInstrument.eRemoteInterface, string> WT1800_REMOTE_INTERFACE_IMAGE_FILE_NAME_TABLE
            = new Dictionary<cInstrument.eRemoteInterface, string>
            {
                { cInstrument.eRemoteInterface.NONE,   "WT1800_NONE.png" },
                { cInstrument.eRemoteInterface.USBTMC, "WT1800_USB.png" },
                { cInstrument.eRemoteInterface.GPIB,   "WT1800_GPIB.png" },
                { cInstrument.eRemoteInterface.VXI11,  "WT1800_ETHERNET.png" },
            };

        /// <summary>
        /// Accepted sampling rates. A requested rate matches when isAllowableError accepts it
        /// against one entry; for example, 0.5 matches 500e-3.
        /// </summary>
        readonly double[] DEFINED_SAMPLING_RATE_TABLE = { 50e-3, 100e-3, 200e-3, 500e-3, 1, 2, 5, 10, 20 };

        /// <summary>
        /// Members are iterated in declaration order by isDefinedVoltageRange. Their numeric values
        /// come only from VOLTAGE_RANGE_CONVERTER, so each new member also needs an entry there.
        /// </summary>
        enum eVoltageRange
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
            _1000_V
        }

        /// <summary>
        /// Numeric value for each voltage range member. Every eVoltageRange member must have a key
        /// here, or the enumeration loop in isDefinedVoltageRange throws.
        /// </summary>
        readonly Dictionary<eVoltageRange, double> VOLTAGE_RANGE_CONVERTER = new Dictionary<eVoltageRange, double>
        {
            { eVoltageRange._1500mV,  1.5 },
            { eVoltageRange.____3_V,  3 },
            { eVoltageRange.____6_V,  6 },
            { eVoltageRange.___10_V, 10 },
            { eVoltageRange.___15_V, 15 },
            { eVoltageRange.___30_V, 30 },
            { eVoltageRange.___60_V, 60 },
            { eVoltageRange.__100_V,100 },
            { eVoltageRange.__150_V,150 },
            { eVoltageRange.__300_V,300 },
            { eVoltageRange.__600_V,600 },
            { eVoltageRange._1000_V,1000 }
        };

        /// <summary>
        /// Covers the union of ranges for both element types. Which ones apply to a given element
        /// is decided by the two enabled-range arrays below.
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
            ___50_A
        }

        /// <summary>
        /// Numeric value in amperes for each current range member, shared by both element types.
        /// </summary>
        protected readonly Dictionary<eCurrentRange, double> CURRENT_RANGE_CONVERTER = new Dictionary<eCurrentRange, double>
        {
            { eCurrentRange.___10mA,  0.010 },
            { eCurrentRange.___20mA,  0.020 },
            { eCurrentRange.___50mA,  0.050 },
            { eCurrentRange.__100mA,  0.100 },
            { eCurrentRange.__200mA,  0.200 },
            { eCurrentRange.__500mA,  0.500 },
            { eCurrentRange.____1_A,  1.0 },
            { eCurrentRange.____2_A,  2.0 },
            { eCurrentRange.____5_A,  5.0 },
            { eCurrentRange.___10_A, 10.0 },
            { eCurrentRange.___20_A, 20.0 },
            { eCurrentRange.___50_A, 50.0 }
        };

        /// <summary>
        /// Ranges accepted for a 5 A element, from 10 mA up to 5 A.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeFor5A = new eCurrentRange[]
        {
            eCurrentRange.___10mA,
            eCurrentRange.___20mA,
            eCurrentRange.___50mA,
            eCurrentRange.__100mA,
            eCurrentRange.__200mA,
            eCurrentRange.__500mA,
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A
        };

        /// <summary>
        /// Ranges accepted for a 50 A element, from 1 A up to 50 A. The ranges from 1 A to 5 A
        /// appear in both lists.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeFor50A = new eCurrentRange[]
        {
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A,
            eCurrentRange.___10_A,
            eCurrentRange.___20_A,
            eCurrentRange.___50_A
        };

        /// <summary>
        /// Sensor input ranges. Their values come from SENSOR_RANGE_CONVERTER.
        /// </summary>
        enum eSensorRange
        {
            ___50mV,
            __100mV,
            __200mV,
            __500mV,
            ____1_V,
            ____2_V,
            ____5_V,
            ___10_V
        }

        /// <summary>
        /// Numeric value in volts for each sensor range member.
        /// </summary>
        readonly Dictionary<eSensorRange, double> SENSOR_RANGE_CONVERTER = new Dictionary<eSensorRange, double>
        {
            { eSensorRange.___50mV, 0.05 },
            { eSensorRange.__100mV, 0.1 },
            { eSensorRange.__200mV, 0.2 },
            { eSensorRange.__500mV, 0.5 },
            { eSensorRange.____1_V,   1 },
            { eSensorRange.____2_V,   2 },
            { eSensorRange.____5_V,   5 },
            { eSensorRange.___10_V,  10 }
        };

        /// <summary>
        /// Sensor ranges accepted when an external option is installed. The list holds all eight
        /// members of eSensorRange.
        /// </summary>
        readonly eSensorRange[] ENABLED_SENSOR_RANGE_EX = new eSensorRange[]
        {
            eSensorRange.___50mV,
            eSensorRange.__100mV,
            eSensorRange.__200mV,
            eSensorRange.__500mV,
            eSensorRange.____1_V,
            eSensorRange.____2_V,
            eSensorRange.____5_V,
            eSensorRange.___10_V
        };

        /// <summary>
        /// Each member's position is its bit number, counting from 0. sendStatusFilter adds 1 to
        /// form the filter command number, so reordering members changes which filter is addressed.
        /// </summary>
        enum eConditionRegisterBit
        {
            UPD,
            ITG,
            ITM,
            STR,
            FOV,
            PRN,
            ACS,
            PLLE,
            OVR1,
            OVR2,
            OVR3,
            OVR4,
            OVR5,
            OVR6,
            OVRM,
            POV
        }

        /// <summary>
        /// Function names for RMS readings. Only voltage and current differ between the three
        /// converters, while the power and phase names are the same in all of them. A unit that is
        /// not a key here throws in selectMeasurementElement.
        /// </summary>
        readonly Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASURED_VALUE_CONVERTER_ForRMS = new Dictionary<cTargetInstrument.eMeasurementUnit, string>
        {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE,         "URMS" },
            { cTargetInstrument.eMeasurementUnit.CURRENT,         "IRMS" },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER,    "P" },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER,  "Q" },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER,  "S" },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE,"PHI" }
        };

        /// <summary>
        /// Function names used when the measurement item is DC.
        /// </summary>
        readonly Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASURED_VALUE_CONVERTER_ForDC = new Dictionary<cTargetInstrument.eMeasurementUnit, string>
        {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE,         "UDC" },
            { cTargetInstrument.eMeasurementUnit.CURRENT,         "IDC" },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER,    "P" },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER,  "Q" },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER,  "S" },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE,"PHI" }
        };

        /// <summary>
        /// Function names used when the measurement item is MEAN.
        /// </summary>
        readonly Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASURED_VALUE_CONVERTER_ForMEAN = new Dictionary<cTargetInstrument.eMeasurementUnit, string>
        {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE,         "UMN" },
            { cTargetInstrument.eMeasurementUnit.CURRENT,         "IMN" },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER,    "P" },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER,  "Q" },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER,  "S" },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE,"PHI" }
        };

        /// <summary>
        /// _Blank marks a missing element. The other two members select which current range list
        /// and current limit apply.
        /// </summary>
        protected enum eElementType
        {
            _Blank,
            ___5_A,
            __50_A,
        }

        /// <summary>
        /// Per-model element layout indexed by element number. Index 0 is always _Blank, so
        /// elements 1 to 6 index directly. In each entry the 5 A elements come before the 50 A
        /// ones; for example, MODEL_WT1803_12 gives elements 1, 2 and 3 as 5 A, 50 A and 50 A, and
        /// elements 4 to 6 as _Blank.
        /// </summary>
        readonly Dictionary<string, eElementType[]> ELEMENT_TYPE_CONVERTER = new Dictionary<string, eElementType[]>
        {
            { MODEL_WT1801_01, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1801_10, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1802_02, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1802_11, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1802_20, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1803_03, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1803_12, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1803_21, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1803_30, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1804_04, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1804_13, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1804_22, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1804_31, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1804_40, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank, eElementType._Blank } },
            { MODEL_WT1805_05, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
            { MODEL_WT1805_14, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
            { MODEL_WT1805_23, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
            { MODEL_WT1805_32, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
            { MODEL_WT1805_41, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank } },
            { MODEL_WT1805_50, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank } },
            { MODEL_WT1806_06, new eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_WT1806_15, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_WT1806_24, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_WT1806_33, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_WT1806_42, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A } },
            { MODEL_WT1806_51, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A } },
            { MODEL_WT1806_60, new eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A } },
        };

        /// <summary>
        /// Direct lookup in the picture-file table. An interface without an entry throws
        /// KeyNotFoundException.
        /// </summary>
        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i)
        {
            return WT1800_REMOTE_INTERFACE_IMAGE_FILE_NAME_TABLE[i];
        }

        /// <summary>
        /// Linear scan that returns true on the first table entry within tolerance of rate. An
        /// empty match returns false.
        /// </summary>
        internal override bool isDefinedSamplingRate(double rate)
        {
            foreach (double specifiedSamplingRate in DEFINED_SAMPLING_RATE_TABLE)
            {
                if (isAllowableError(rate, specifiedSamplingRate))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An element exists when the current model's layout gives it a type other than _Blank.
        /// Numbers outside 1 to 6 therefore return false.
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
        /// The model offers no sigma element, which matches selectMeasurementSigma returning
        /// NOT_SUPPORTED.
        /// </summary>
        internal override bool isDefinedElementSigma()
        {
            return false;
        }

        /// <summary>
        /// Accepts any of the twelve voltage ranges, whatever the element is. For example, 600
        /// matches __600_V.
        /// </summary>
        internal override bool isDefinedVoltageRange(string element, double range)
        {
            foreach (eVoltageRange e in Enum.GetValues(typeof(eVoltageRange)))
            {
                if (isAllowableError(range, VOLTAGE_RANGE_CONVERTER[e]))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Checks only level against the fixed voltage limit; element and range do not affect the
        /// result.
        /// </summary>
        internal override bool isMaximumAllowableVoltageLevel(string element, double range, double level)
        {
            return !(level > MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL);
        }

        /// <summary>
        /// The element arrives as text and must parse as an integer. Text that is not a number, a
        /// missing element or a _Blank element returns false.
        /// </summary>
        internal override bool isDefinedCurrentRange(string element, double range)
        {
            int elementNo = 1;

            if (int.TryParse(element, out elementNo) == false)
            {
                return false;
            }

            // The element type chooses the range list. For example, under MODEL_WT1802_11, element
            // "2" is a 50 A element, so 20 is accepted but 0.5 is rejected, while element "1"
            // accepts 0.5.
            eElementType elementType = getElementCurrentType(elementNo);

            if (elementType == eElementType.___5_A)
            {
                foreach (eCurrentRange e in enabledCurrentRangeFor5A)
                {
                    if (isAllowableError(range, CURRENT_RANGE_CONVERTER[e]))
                    {
                        return true;
                    }
                }
            }
            else if (elementType == eElementType.__50_A)
            {
                foreach (eCurrentRange e in enabledCurrentRangeFor50A)
                {
                    if (isAllowableError(range, CURRENT_RANGE_CONVERTER[e]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Same element parsing as isDefinedCurrentRange. The limit depends on the element type,
        /// not on the selected range.
        /// </summary>
        internal override bool isMaximumAllowableCurrentLevel(string element, double range, double level)
        {
            int elementNo = 1;

            if (int.TryParse(element, out elementNo) == false)
            {
                return false;
            }

            eElementType elementType = getElementCurrentType(elementNo);

            // A 5 A element accepts levels up to and including 7, and a 50 A element accepts
            // levels up to and including 55.
            if (elementType == eElementType.___5_A)
            {
                return !(level > MAXIMUM_ALLOWABLE_CURRENT_LEVEL_5A);
            }
            else if (elementType == eElementType.__50_A)
            {
                return !(level > MAXIMUM_ALLOWABLE_CURRENT_LEVEL_50A);
            }

            // Reached for a _Blank element, so a level on a missing element is never allowed.
            return false;
        }

        /// <summary>
        /// Virtual so that a derived class can supply its own layout. The bounds check comes before
        /// the lookup, so element 0 and numbers above 6 return _Blank instead of indexing the
        /// array.
        /// </summary>
        protected virtual eElementType getElementCurrentType(int element)
        {
            if (element < MIN_ELEMENT_NO || element > MAX_ELEMENT_NO)
            {
                return eElementType._Blank;
            }
            // The model returned by getDefinedModel must be a key of ELEMENT_TYPE_CONVERTER;
            // otherwise the lookup throws KeyNotFoundException.
            string model = getDefinedModel();

            return this.ELEMENT_TYPE_CONVERTER[model][element];
        }

        /// <summary>
        /// Sensor ranges are accepted only when an external option is installed. An empty option
        /// string returns false before the option text is searched.
        /// </summary>
        internal override bool isDefinedSensorRange(string element, double range)
        {
            if (getDefinedOption() == string.Empty)
            {
                return false;
            }

            if (isDefinedExternalOption())
            {
                foreach (eSensorRange s in ENABLED_SENSOR_RANGE_EX)
                {
                    if (isAllowableError(range, SENSOR_RANGE_CONVERTER[s]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The limit scales with the selected range. With range 0.5, a level of 2.5 passes and 2.6
        /// fails.
        /// </summary>
        internal override bool isMaximumAllowableSensorLevel(string element, double range, double level)
        {
            return !(level > range * MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES);
        }

        /// <summary>
        /// Any ratio inside the inclusive bounds is accepted, whatever the element.
        /// </summary>
        internal override bool isDefinedSensorRatio(string element, double ratio)
        {
            if (ratio < MIN_SENSOR_RATIO ||
                MAX_SENSOR_RATIO < ratio)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Substring search on the option text. For example, an option string containing "EX3"
        /// among other codes returns true.
        /// </summary>
        internal override bool isDefinedExternalOption()
        {
            string definedOption = getDefinedOption();

            if (definedOption.IndexOf(OPTION_EXTERNAL1) >= 0 ||
                definedOption.IndexOf(OPTION_EXTERNAL2) >= 0 ||
                definedOption.IndexOf(OPTION_EXTERNAL3) >= 0 ||
                definedOption.IndexOf(OPTION_EXTERNAL4) >= 0 ||
                definedOption.IndexOf(OPTION_EXTERNAL5) >= 0 ||
                definedOption.IndexOf(OPTION_EXTERNAL6) >= 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Virtual so that a derived class can report a different series string.
        /// </summary>
        protected virtual string getDefinedSeries()
        {
            return SERIES_WT1800;
        }

        /// <summary>
        /// Used with getEnabledRemoteInterface to walk ENABLED_REMOTE_INTERFACE_TABLE by index.
        /// </summary>
        public override int getEnabledRemoteInterfaceCount()
        {
            return ENABLED_REMOTE_INTERFACE_TABLE.Length;
        }

        public override cInstrument.eRemoteInterface getEnabledRemoteInterface(int index)
        {
            return ENABLED_REMOTE_INTERFACE_TABLE[index];
        }

        /// <summary>
        /// Under USBTMC, the parameter is converted to a serial number before the base class stores
        /// it. getRemoteParameter applies the reverse conversion, so callers see the same form in
        /// both directions.
        /// </summary>
        public override int setRemoteParameter(string parameter)
        {
            if (getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                return base.setRemoteParameter(convertParameter2SerialNumber(parameter));
            }
            else
            {
                return base.setRemoteParameter(parameter);
            }
        }

        /// <summary>
        /// Mirror of setRemoteParameter. Under USBTMC, the stored serial number is converted back
        /// to the caller's parameter form.
        /// </summary>
        public override string getRemoteParameter()
        {
            if (getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                return convertSerialNumber2Parameter(base.getRemoteParameter());
            }
            else
            {
                return base.getRemoteParameter();
            }
        }

        /// <summary>
        /// Opens the connection, turns command headers off, then reads and records the serial
        /// number. Any failing step returns its code at once, so the serial number is recorded only
        /// after all the earlier steps have succeeded.
        /// </summary>
        public override int open()
        {
            int errorCode = cInstrument.NO_ERROR;

            errorCode = base.open();

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            //// コマンドヘッダを付けない
            errorCode = enableCommandHeader(0);

            // Header-off must be in effect before the serial query, so that the reply holds only
            // the value that recvSystemSerialNumber reads.
            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            string systemSerialNumber = string.Empty;

            errorCode = recvSystemSerialNumber(ref systemSerialNumber);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            // Records the serial number that the device itself reported for this connection.
            setConnectedSerialNumber(systemSerialNumber);

            return cInstrument.NO_ERROR;
        }

        /// <summary>
        /// Queries the serial number and strips every double quote from the reply, so a quoted
        /// reply becomes its bare text.
        /// </summary>
        private int recvSystemSerialNumber(ref string serialNumber)
        {
            int errorCode = cInstrument.NO_ERROR;

            string idn = string.Empty;

            errorCode = query(":SYST:SER?", ref idn);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            serialNumber = idn.Replace("\"", "");

            return cInstrument.NO_ERROR;
        }

        /// <summary>
        /// Restores command headers, the opposite of the header-off setting applied by open and
        /// initializeCommand.
        /// </summary>
        internal override int backupStandby()
        {
            return enableCommandHeader(1);
        }

        /// <summary>
        /// Runs command, integration, sampling, format and other setup in this order. The first
        /// step that fails returns its code, and the steps after it are not sent.
        /// </summary>
        public override int initializeConfiguration()
        {
            int errorCode = cInstrument.NO_ERROR;

            // Nothing is sent to an instrument that is not open.
            if (!isOpened())
            {
                return cInstrument.NOT_OPENED;
            }

            errorCode = initializeCommand();

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = initializeIntegrate();

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = initializeSample();

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = initializeFormat();

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = initializeEtcetera();

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            return cInstrument.NO_ERROR;
        }

        /// <summary>
        /// Applies header-off again, so configuration does not depend on the state left by a
        /// previous session or by backupStandby.
        /// </summary>
        private int initializeCommand()
        {
            int errorCode = cInstrument.NO_ERROR;

            //// コマンドヘッダを無効にする
            errorCode = enableCommandHeader(0);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            return cInstrument.NO_ERROR;
        }

        /// <summary>
        /// Sends the header setting as its integer text; 0 turns headers off and 1 turns them on.
        /// </summary>
        private int enableCommandHeader(int value)
        {
            return send(":COMM:HEAD " + value.ToString());
        }

        /// <summary>
        /// Reads the integration state and stops integration only when the reply is exactly "STAR".
        /// The reset below is sent in every case that gets this far.
        /// </summary>
        private int initializeIntegrate()
        {
            int errorCode = cInstrument.NO_ERROR;

            string state = string.Empty;

            errorCode = recvIntegrateState(ref state);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            //// 積算動作中の場合は停止する。
            if (state == "STAR")
            {
                errorCode = stopIntegrate();

                if (errorCode != cInstrument.NO_ERROR)
                {
                    return errorCode;
                }
            }

            //// 積算値をリセットする
            errorCode = resetIntegrate();

            // Reset failure is returned to initializeConfiguration, which then skips the sampling,
            // format and other setup.
            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            return cInstrument.NO_ERROR;
        }

        private int recvIntegrateState(ref string value)
        {
            return query(":INTEG:STAT?", ref value);
        }

        private int stopIntegrate()
        {
            return send(":INTEG:STOP");
        }

        private int resetIntegrate()
        {
            return send(":INTEG:RES");
        }

        /// <summary>
        /// Turns each of the three hold settings off, in order, and then applies the configured
        /// sampling rate.
        /// </summary>
        private int initializeSample()
        {
            int errorCode = cInstrument.NO_ERROR;

            errorCode = sendHold("OFF");

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = sendMaxHold("OFF");

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = sendNumericHold("OFF");

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            //// サンプリングレートを割り当てる
            errorCode = sendSampleRate(getSamplingRate());

            // getSamplingRate supplies the rate as text, and it is sent unchanged after the ":RATE
            // " prefix.
            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            return cInstrument.NO_ERROR;
        }

        private int sendHold(string value)
        {
            return send(":HOLD " + value);
        }

        private int sendMaxHold(string value)
        {
            return send(":MEAS:MHOL " + value);
        }

        private int sendNumericHold(string value)
        {
            return send(":NUM:HOLD " + value);
        }

        private int sendSampleRate(string rate)
        {
            return send(":RATE " + rate);
        }

        /// <summary>
        /// Sets the resolution, ASCII numeric format and number of numeric items. The count comes
        /// from DATA_INDEX, the same slot that selectMeasurementElement assigns and that
        /// queryInputValue reads.
        /// </summary>
        private int initializeFormat()
        {
            int errorCode = cInstrument.NO_ERROR;

            errorCode = sendSystemResolution(DATA_RESOLUTION);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = sendNumericFormat(DATA_FORMAT_TYPE_ASCII);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = sendNumericNormalNumber(DATA_INDEX);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            return cInstrument.NO_ERROR;
        }

        /// <summary>
        /// Builds the resolution command from the integer; DATA_RESOLUTION produces ":SYST:RES 5".
        /// </summary>
        private int sendSystemResolution(int resolution)
        {
            return send(":SYST:RES " + resolution.ToString());
        }

        private int sendNumericFormat(string format)
        {
            return send(":NUM:FORM " + format);
        }

        /// <summary>
        /// With DATA_INDEX this sends ":NUM:NORM:NUM 1".
        /// </summary>
        private int sendNumericNormalNumber(int number)
        {
            return send(":NUM:NORM:NUM " + number.ToString());
        }

        /// <summary>
        /// Sends the default crest factor, then sets a falling-edge filter on the UPD bit that
        /// recvUpdated later tests through the extended event register.
        /// </summary>
        private int initializeEtcetera()
        {
            int errorCode = cInstrument.NO_ERROR;

            errorCode = sendCrestFactor(DEFAULT_CREST_FACTOR_VALUE);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            errorCode = sendStatusFilter((int)eConditionRegisterBit.UPD, "FALL");

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            return cInstrument.NO_ERROR;
        }

        private int sendCrestFactor(int crestFactor)
        {
            return send(":INP:CFAC " + crestFactor.ToString());
        }

        /// <summary>
        /// The enum position is zero-based while the command number starts at 1. For example, UPD
        /// at position 0 gives ":STAT:FILT1 FALL".
        /// </summary>
        private int sendStatusFilter(int bit, string filter)
        {
            return send(":STAT:FILT" + (bit + 1).ToString() + " " + filter);
        }

        /// <summary>
        /// Sends nothing for NONE and returns NO_ERROR. Any other wiring type must be a key of
        /// WIRING_CONVERTER, and the element argument is not used.
        /// </summary>
        internal override int selectWiring(string element, cTargetInstrument.eWiringType wiringType)
        {
            int errorCode = cInstrument.NO_ERROR;

            if (wiringType != cTargetInstrument.eWiringType.NONE)
            {
                errorCode = sendInputWiring(WIRING_CONVERTER[wiringType]);

                if (errorCode != cInstrument.NO_ERROR)
                {
                    return errorCode;
                }
            }

            return cInstrument.NO_ERROR;
        }

        private int sendInputWiring(string wiring)
        {
            return send(":INP:WIR " + wiring);
        }

        /// <summary>
        /// Picks the converter for RMS, DC or MEAN and assigns the function to item slot
        /// DATA_INDEX. Any other item returns NOT_SUPPORTED before any command is sent.
        /// </summary>
        internal override int selectMeasurementElement(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item)
        {
            int errorCode = cInstrument.NO_ERROR;

            Dictionary<cTargetInstrument.eMeasurementUnit, string> converter;

            if (item == cTargetInstrument.eMeasurementItem.RMS)
            {
                converter = MEASURED_VALUE_CONVERTER_ForRMS;
            }
            else if (item == cTargetInstrument.eMeasurementItem.DC)
            {
                converter = MEASURED_VALUE_CONVERTER_ForDC;
            }
            else if (item == cTargetInstrument.eMeasurementItem.MEAN)
            {
                converter = MEASURED_VALUE_CONVERTER_ForMEAN;
            }
            else
            {
                return cInstrument.NOT_SUPPORTED;
            }

            // For example, item DC, unit VOLTAGE and element "2" send ":NUM:NORM:ITEM1 UDC,2".
            errorCode = sendNumericNormalItem(DATA_INDEX, element, converter[type]);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            // Apparent power also needs its formula, chosen by item from
            // MEASUREMENT_ITEM_2_S_FORMULA_TABLE and sent after the item assignment.
            if (type == cTargetInstrument.eMeasurementUnit.APPARENT_POWER)
            {
                errorCode = sendSFormula(MEASUREMENT_ITEM_2_S_FORMULA_TABLE[item]);

                if (errorCode != cInstrument.NO_ERROR)
                {
                    return errorCode;
                }
            }

            return cInstrument.NO_ERROR;
        }

        /// <summary>
        /// Sigma measurement is not offered, which matches isDefinedElementSigma.
        /// </summary>
        internal override int selectMeasurementSigma(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item)
        {
            return cInstrument.NOT_SUPPORTED;
        }

        /// <summary>
        /// Function comes before element in the command, separated by a comma.
        /// </summary>
        private int sendNumericNormalItem(int index, string element, string function)
        {
            return send(":NUM:NORM:ITEM" + index.ToString() + " " + function + "," + element);
        }

        private int sendSFormula(string item)
        {
            return send(":MEAS:SFOR " + item);
        }

        /// <summary>
        /// Both strings are inserted as given. For example, element "1" and range "300" send
        /// ":INP:VOLT:RANG:ELEM1 300".
        /// </summary>
        internal override int selectInputVoltageRange(string element, string range)
        {
            return send(":INP:VOLT:RANG:ELEM" + element + " " + range);
        }

        /// <summary>
        /// External mode places "EXT," ahead of the range. For example, element "1", range "2" and
        /// external true send ":INP:CURR:RANG:ELEM1 EXT,2".
        /// </summary>
        internal override int selectInputCurrentRange(string element, string range, bool external)
        {
            string external_mode = string.Empty;

            if (external == true)
            {
                external_mode = "EXT,";
            }

            return send(":INP:CURR:RANG:ELEM" + element + " " + external_mode + range);
        }

        /// <summary>
        /// Sends the sensor ratio text unchanged for the element.
        /// </summary>
        internal override int enterSensorRatio(string element, string ratio)
        {
            return sendInputCurrentSensorRatio(element, ratio);
        }

        private int sendInputCurrentSensorRatio(string element, string ratio)
        {
            return send(":INP:CURR:SRAT:ELEM" + element + " " + ratio);
        }

        /// <summary>
        /// Returns the raw reply text for the numeric item slot set up by initializeFormat and
        /// selectMeasurementElement.
        /// </summary>
        internal override int queryInputValue(ref string value)
        {
            return recvNumericNormalValue(ref value);
        }

        private int recvNumericNormalValue(ref string value)
        {
            return query(":NUM:NORM:VAL?", ref value);
        }

        /// <summary>
        /// Reads the extended event register and reports an update when bit 0 is set. For example,
        /// a reply of 3 gives true and a reply of 2 gives false.
        /// </summary>
        internal override int recvUpdated(ref bool isUpdated)
        {
            int errorCode = cInstrument.NO_ERROR;

            int register = 0;

            errorCode = recvStatusExtendedRegister(ref register);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            //// 拡張イベントレジスタのUPDビットが立っていれば測定値が更新された
            isUpdated = (register & CONDITION_REGISTER_UPD) != 0;

            // isUpdated is written only when the register read succeeds; on failure it keeps the
            // caller's value.
            return cInstrument.NO_ERROR;
        }

        /// <summary>
        /// Parses the register reply as a decimal integer. A reply that is not an integer throws
        /// FormatException from int.Parse, because no error code is returned for it.
        /// </summary>
        private int recvStatusExtendedRegister(ref int register)
        {
            int errorCode = cInstrument.NO_ERROR;

            string result = string.Empty;

            errorCode = query(":STAT:EESR?", ref result);

            if (errorCode != cInstrument.NO_ERROR)
            {
                return errorCode;
            }

            register = int.Parse(result);

            return cInstrument.NO_ERROR;
        }
    }
}
