/*
 * Drives the WT310, WT310HC, WT332 and WT333 by building command strings and passing them to the
 * inherited send and query methods, where 0 means success and the first failure is returned at
 * once. Capability checks answer from per-model tables keyed by getDefinedModel(), and from
 * getDefinedOption() for external sensor input. open() calls the base open and records the model
 * and serial number read back from the instrument. initializeConfiguration() requires an open
 * connection and then sets command style, integration, hold and rate, data format and status
 * filter in that order. Both measurement setups write a single numeric item at index 1;
 * queryInputValue reads it back, and recvUpdated tells when it has been refreshed.
 */
using System;
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    public class cWT300 : cWTSeries
    {
        /// <summary>
        /// Returned by getDefinedSeries and sent by initializeCommand as the command-system type.
        /// </summary>
        internal const string SERIES_WT300  = "WT300";
        internal const string MODEL_WT310   = "WT310";
        internal const string MODEL_WT310HC = "WT310HC";
        internal const string MODEL_WT332   = "WT332";
        internal const string MODEL_WT333   = "WT333";

        /// <summary>
        /// Voltage limit in volts; it is applied whatever range is selected.
        /// </summary>
        private const double MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL    = 1000.0D;
        /// <summary>
        /// Current limits in amperes: the low limit applies to ranges up to 200 mA, the middle
        /// limit to higher ranges, and the high limit to every range of the WT310HC.
        /// </summary>
        private const double MAXIMUM_ALLOWABLE_LOW_CURRENT_LEVEL    =   20.0D;
        private const double MAXIMUM_ALLOWABLE_MIDDLE_CURRENT_LEVEL =   30.0D;
        private const double MAXIMUM_ALLOWABLE_HIGH_CURRENT_LEVEL  =   44.0D;

        /// <summary>
        /// A sensor level is accepted up to this multiple of its range.
        /// </summary>
        private const double MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES = 5.0D;
        /// <summary>
        /// Sensor ratio bounds; both are inclusive.
        /// </summary>
        private const double MAX_SENSOR_RATIO = 9.999;
        private const double MIN_SENSOR_RATIO = 0.000001;

        /// <summary>
        /// EX1 and EX2 are matched as substrings of the option string, so any option text that
        /// contains one of them enables the matching sensor table.
        /// </summary>
        private const string OPTION_EXTERNAL  = "EX";
        private const string OPTION_EXTERNAL1 = "EX1";
        private const string OPTION_EXTERNAL2 = "EX2";

        /// <summary>
        /// Both measurement setups write their item at position DATA_INDEX, and isDefinedElement
        /// also counts element numbers from it.
        /// </summary>
        private const string DATA_FORMAT_TYPE_ASCII = "ASC";
        private const int DATA_INDEX      = 1;
        private const int DATA_RESOLUTION = 5;

        private const int STATUS_SUCCESS       = 0;
        /// <summary>
        /// Returned by initializeConfiguration when no connection is open.
        /// </summary>
        private const int STATUS_FAILURE_PARAM = -2;

        // Enum to define Condition Register Bit
        private enum eConditionRegisterBit
        {
            /// <summary>
            /// Members are bit positions, not masks; shifting 1 left by a member's value gives its
            /// mask.
            /// </summary>
            UPD  = 0,
            ITG  = 1,
            ITM  = 2,
            OVRS = 3,
            FOV  = 4,
            STR  = 5,
            OVR1 = 6,
            POV1 = 7,
            POA1 = 8,
            OVR2 = 9,
            POV2 = 10,
            POA2 = 11,
            OVR3 = 12,
            POV3 = 13,
            POA3 = 14,
        }
        /// <summary>
        /// Mask for bit 0, which equals 1; recvUpdated tests the extended event register against
        /// it.
        /// </summary>
        private const int CONDITION_REGISTER_UPD = (1 << (int)eConditionRegisterBit.UPD);

        // Enum to define Current Range
        protected enum eCurrentRange
        {
            /// <summary>
            /// Range levels in amperes come from CURRENT_RANGE_CONVERTER; the integer values of
            /// these members are never used as levels.
            /// </summary>
            ____5mA,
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
            ___40_A,
        }

        // Enum to define External Sensor Range
        private enum eSensorRange
        {
            /// <summary>
            /// Levels in volts come from SENSOR_RANGE_CONVERTER; _2500mV stands for 2.5 V.
            /// </summary>
            ___50mV,
            __100mV,
            __200mV,
            __500mV,
            ____1_V,
            ____2_V,
            _2500mV,
            ____5_V,
            ___10_V
        }

        // Enum to define Voltage Range
        private enum eVoltageRange
        {
            /// <summary>
            /// isDefinedVoltageRange walks every member, so each one needs an entry in
            /// VOLTAGE_RANGE_CONVERTER.
            /// </summary>
            ___15_V,
            ___30_V,
            ___60_V,
            __150_V,
            __300_V,
            __600_V,
        }

        /// <summary>
        /// Five interfaces, at indexes 0 to 4 for getEnabledRemoteInterface; each of them has an
        /// entry in both image tables.
        /// </summary>
        private readonly cInstrument.eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE =
        {
            cInstrument.eRemoteInterface.NONE,
            cInstrument.eRemoteInterface.USBTMC,
            cInstrument.eRemoteInterface.GPIB,
            cInstrument.eRemoteInterface.VXI11,
            cInstrument.eRemoteInterface.RS232
        };

        /// <summary>
        /// Seven baud rates from 1200 to 57600, at indexes 0 to 6 for getEnabledRS232BoudRate.
        /// </summary>
        private readonly cInstrumentSub.eRS232BoudRate[] ENABLED_RS232_BOUD_RATE_TABLE =
        {
            cInstrumentSub.eRS232BoudRate.___1200BPS,
            cInstrumentSub.eRS232BoudRate.___2400BPS,
            cInstrumentSub.eRS232BoudRate.___4800BPS,
            cInstrumentSub.eRS232BoudRate.___9600BPS,
            cInstrumentSub.eRS232BoudRate.__19200BPS,
            cInstrumentSub.eRS232BoudRate.__38400BPS,
            cInstrumentSub.eRS232BoudRate.__57600BPS,
        };

        /// <summary>
        /// Shared by the WT310 and the WT310HC.
        /// </summary>
        protected readonly Dictionary<cInstrument.eRemoteInterface, string> WT310_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = new Dictionary<cInstrument.eRemoteInterface, string>
        {
            { cInstrument.eRemoteInterface.NONE  , "WT310_NONE.png"     },
            { cInstrument.eRemoteInterface.USBTMC, "WT310_USB.png"      },
            { cInstrument.eRemoteInterface.GPIB  , "WT310_GPIB.png"     },
            { cInstrument.eRemoteInterface.VXI11 , "WT310_ETHERNET.png" },
            { cInstrument.eRemoteInterface.RS232 , "WT310_RS232.png"    },
        };

        /// <summary>
        /// Shared by the WT332 and the WT333.
        /// </summary>
        protected readonly Dictionary<cInstrument.eRemoteInterface, string> WT333_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = new Dictionary<cInstrument.eRemoteInterface, string>
        {
            { cInstrument.eRemoteInterface.NONE  , "WT333_NONE.png"     },
            { cInstrument.eRemoteInterface.USBTMC, "WT333_USB.png"      },
            { cInstrument.eRemoteInterface.GPIB  , "WT333_GPIB.png"     },
            { cInstrument.eRemoteInterface.VXI11 , "WT333_ETHERNET.png" },
            { cInstrument.eRemoteInterface.RS232 , "WT333_RS232.png"    },
        };

        /// <summary>
        /// Element flags per model: the WT310 and WT310HC have only element 1, the WT332 has
        /// elements 1 and 3, and the WT333 has all three.
        /// </summary>
        private readonly Dictionary<string, bool> MODEL_2_UNIT1_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_WT310 , true  },
            {   MODEL_WT310HC, true  },
            {   MODEL_WT332, true  },
            {   MODEL_WT333, true  },
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT2_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_WT310 , false },
            {   MODEL_WT310HC, false },
            {   MODEL_WT332, false },
            {   MODEL_WT333, true  },
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT3_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_WT310 , false },
            {   MODEL_WT310HC, false },
            {   MODEL_WT332, true  },
            {   MODEL_WT333, true  },
        };

        /// <summary>
        /// Sigma is true only for the WT332 and WT333, the models with more than one element.
        /// </summary>
        private readonly Dictionary<string, bool> MODEL_2_SIGMA_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_WT310 , false },
            {   MODEL_WT310HC, false },
            {   MODEL_WT332, true  },
            {   MODEL_WT333, true  },
        };

        /// <summary>
        /// Six accepted rates: 0.1, 0.25, 0.5, 1, 2 and 5.
        /// </summary>
        private readonly double[] DEFINED_SAMPLING_RATE_TABLE =
        {
            100.0D / 1000.0D, 250.0D / 1000.0D, 500.0D / 1000.0D, 1.0D, 2.0D, 5.0D
        };

        // Defined Voltage Range Table
        private readonly Dictionary<eVoltageRange, double> VOLTAGE_RANGE_CONVERTER = new Dictionary<eVoltageRange, double>
        {
          // Range,             Level(V),
            { eVoltageRange.___15_V,  15.0D },
            { eVoltageRange.___30_V,  30.0D },
            { eVoltageRange.___60_V,  60.0D },
            { eVoltageRange.__150_V, 150.0D },
            { eVoltageRange.__300_V, 300.0D },
            { eVoltageRange.__600_V, 600.0D },
        };

        // Defined Current Range Table
        protected readonly Dictionary<eCurrentRange, double> CURRENT_RANGE_CONVERTER = new Dictionary<eCurrentRange, double>
        {
          // Range,              Level(A),
            { eCurrentRange.____5mA, (    5.0D / 1000.0D) },
            { eCurrentRange.___10mA, (   10.0D / 1000.0D) },
            { eCurrentRange.___20mA, (   20.0D / 1000.0D) },
            { eCurrentRange.___50mA, (   50.0D / 1000.0D) },
            { eCurrentRange.__100mA, (  100.0D / 1000.0D) },
            { eCurrentRange.__200mA, (  200.0D / 1000.0D) },
            { eCurrentRange.__500mA, (  500.0D / 1000.0D) },
            { eCurrentRange.____1_A, 1.0D },
            { eCurrentRange.____2_A, 2.0D },
            { eCurrentRange.____5_A, 5.0D },
            { eCurrentRange.___10_A, 10.0D },
            { eCurrentRange.___20_A, 20.0D },
            { eCurrentRange.___40_A, 40.0D },
        };

        /// <summary>
        /// Twelve ranges from 5 mA to 20 A, without the 40 A range.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeForWT310 =
        {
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
            eCurrentRange.___20_A,
        };

        /// <summary>
        /// Only the ranges from 1 A to 40 A.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeForWT310HC =
        {
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A,
            eCurrentRange.___10_A,
            eCurrentRange.___20_A,
            eCurrentRange.___40_A
        };

        /// <summary>
        /// Used for both the WT332 and the WT333: 500 mA to 20 A.
        /// </summary>
        protected readonly eCurrentRange[] enabledCurrentRangeForWT333 =
        {
            eCurrentRange.__500mA,
            eCurrentRange.____1_A,
            eCurrentRange.____2_A,
            eCurrentRange.____5_A,
            eCurrentRange.___10_A,
            eCurrentRange.___20_A,
        };

        // Defined External Sensor Range Table
        private readonly Dictionary<eSensorRange, double> SENSOR_RANGE_CONVERTER = new Dictionary<eSensorRange, double>
        {
          // Range,              Level(V),
            { eSensorRange.___50mV, (   50.0D / 1000.0D) },
            { eSensorRange.__100mV, (  100.0D / 1000.0D) },
            { eSensorRange.__200mV, (  200.0D / 1000.0D) },
            { eSensorRange.__500mV, (  500.0D / 1000.0D) },
            { eSensorRange.____1_V, 1.0D },
            { eSensorRange.____2_V, 2.0D },
            { eSensorRange._2500mV, ( 2500.0D / 1000.0D) },
            { eSensorRange.____5_V, 5.0D },
            { eSensorRange.___10_V, 10.0D },
        };

        /// <summary>
        /// Ranges from 2.5 V to 10 V, chosen when the option contains EX1.
        /// </summary>
        private readonly eSensorRange[] ENABLED_SENSOR_RANGE_EX1 =
        {
            eSensorRange._2500mV,
            eSensorRange.____5_V,
            eSensorRange.___10_V,
        };

        /// <summary>
        /// Ranges from 50 mV to 2 V, chosen when the option contains EX2.
        /// </summary>
        private readonly eSensorRange[] ENABLED_SENSOR_RANGE_EX2 =
        {
            eSensorRange.___50mV,
            eSensorRange.__100mV,
            eSensorRange.__200mV,
            eSensorRange.__500mV,
            eSensorRange.____1_V,
            eSensorRange.____2_V
        };

        // Defined Measurement Element Table
        private readonly Dictionary<cTargetInstrument.eMeasurementUnit, string> MEASURED_VALUE_CONVERTER = new Dictionary<cTargetInstrument.eMeasurementUnit, string>
        {
            { cTargetInstrument.eMeasurementUnit.VOLTAGE       , "U"   },
            { cTargetInstrument.eMeasurementUnit.CURRENT       , "I"   },
            { cTargetInstrument.eMeasurementUnit.ACTIVE_POWER  , "P"   },
            { cTargetInstrument.eMeasurementUnit.REACTIVE_POWER, "Q"   },
            { cTargetInstrument.eMeasurementUnit.APPARENT_POWER, "S"   },
            { cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE, "PHI" },
        };

        public cWT300()
        {
        }

        /// <summary>
        /// Chooses a table by model and then looks up the interface, which must be a key of that
        /// table or the indexer throws; an unknown model returns an empty string.
        /// </summary>
        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i)
        {
            if ((getDefinedModel() == MODEL_WT310) || (getDefinedModel() == MODEL_WT310HC))
            {
                return WT310_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            }
            else if ((getDefinedModel() == MODEL_WT332) || (getDefinedModel() == MODEL_WT333))
            {
                return WT333_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true at the first table entry that isAllowableError accepts; for example, 0.5
        /// matches and 0.3 does not.
        /// </summary>
        internal override bool isDefinedSamplingRate(double rate)
        {
            foreach (double s in DEFINED_SAMPLING_RATE_TABLE)
            {
                if (isAllowableError(rate, s))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Element numbers start at DATA_INDEX, so elements 1, 2 and 3 are checked and any other
        /// number returns false. For example, on a WT332 element 2 gives false and element 3 gives
        /// true; a model missing from the tables makes the indexer throw KeyNotFoundException.
        /// </summary>
        internal override bool isDefinedElement(int element)
        {
            bool isDefined = false;
            string definedModel = getDefinedModel();

            if (element == DATA_INDEX)
            {
                isDefined = MODEL_2_UNIT1_DEFINED_TABLE[definedModel];
            }
            else if (element == DATA_INDEX + 1)
            {
                isDefined = MODEL_2_UNIT2_DEFINED_TABLE[definedModel];
            }
            else if (element == DATA_INDEX + 2)
            {
                isDefined = MODEL_2_UNIT3_DEFINED_TABLE[definedModel];
            }
            return isDefined;
        }

        internal override bool isDefinedElementSigma()
        {
            string definedModel = getDefinedModel();
            return MODEL_2_SIGMA_DEFINED_TABLE[definedModel];
        }

        /// <summary>
        /// Every enum member has a level in VOLTAGE_RANGE_CONVERTER, so the lookup inside the loop
        /// never misses; element is ignored. For example, 150 matches the 150 V range, while 100
        /// matches none.
        /// </summary>
        internal override bool isDefinedVoltageRange(string element, double range)
        {
            foreach (eVoltageRange r in Enum.GetValues(typeof(eVoltageRange)))
            {
                if (isAllowableError(range, VOLTAGE_RANGE_CONVERTER[r]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only the level is tested: 1000 passes and 1000.1 fails, whatever the range or element.
        /// </summary>
        internal override bool isMaximumAllowableVoltageLevel(string element, double range, double level)
        {
            return ((level > MAXIMUM_ALLOWABLE_VOLTAGE_LEVEL) ? false : true);
        }

        /// <summary>
        /// Each model checks its own range list: 0.005 A passes on a WT310 but fails on a WT310HC,
        /// and 40 A passes only on a WT310HC. A model outside the four known ones falls through to
        /// false.
        /// </summary>
        internal override bool isDefinedCurrentRange(string element, double range)
        {
            if (getDefinedModel() == MODEL_WT310)
            {
                foreach (eCurrentRange r in enabledCurrentRangeForWT310)
                {
                    if (isAllowableError(range, CURRENT_RANGE_CONVERTER[r]))
                    {
                        return true;
                    }
                }
            }
            else if (getDefinedModel() == MODEL_WT310HC)
            {
                foreach(eCurrentRange r in enabledCurrentRangeForWT310HC)
                {
                    if (isAllowableError(range, CURRENT_RANGE_CONVERTER[r]))
                    {
                        return true;
                    }
                }
            }
            else if ((getDefinedModel() == MODEL_WT332) || (getDefinedModel() == MODEL_WT333))
            {
                foreach (eCurrentRange r in enabledCurrentRangeForWT333)
                {
                    if (isAllowableError(range, CURRENT_RANGE_CONVERTER[r]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// On a WT310HC, a level up to 44 A passes on any range. On the other models, the range
        /// picks the limit: a 0.1 A range with level 25 fails against the 20 A limit, while a 0.5 A
        /// range with level 25 passes against the 30 A limit.
        /// </summary>
        internal override bool isMaximumAllowableCurrentLevel(string element, double range, double level)
        {
            if (getDefinedModel() == MODEL_WT310HC)
            {
                return isMaximumAllowableHighCurrentLevel(range, level);
            }
            else
            {
                // The comparison is inclusive, so a 200 mA range still uses the low-current limit.
                if (range <= CURRENT_RANGE_CONVERTER[eCurrentRange.__200mA])
                {
                    return ((level > MAXIMUM_ALLOWABLE_LOW_CURRENT_LEVEL) ? false : true);
                }
                return ((level > MAXIMUM_ALLOWABLE_MIDDLE_CURRENT_LEVEL) ? false : true);
            }
        }

        /// <summary>
        /// The range argument does not take part in the check.
        /// </summary>
        protected bool isMaximumAllowableHighCurrentLevel(double range, double level)
        {
            return ((level > MAXIMUM_ALLOWABLE_HIGH_CURRENT_LEVEL) ? false : true);
        }

        /// <summary>
        /// Uses the EX1 table when the option contains EX1, otherwise the EX2 table when it
        /// contains EX2; an option without either gives false. For example, a 5 V range passes with
        /// EX1 but fails with EX2.
        /// </summary>
        internal override bool isDefinedSensorRange(string element, double range)
        {
            string definedOption = getDefinedOption();

            // With no option text there is no external sensor, so no range is defined.
            if(definedOption == string.Empty)
            {
                return false;
            }

            // EX1 is tested first, so an option string containing both markers uses only the EX1
            // table.
            if (definedOption.IndexOf(OPTION_EXTERNAL1) >= 0)
            {
                foreach (eSensorRange r in ENABLED_SENSOR_RANGE_EX1)
                {
                    if (isAllowableError(range, SENSOR_RANGE_CONVERTER[r]))
                    {
                        return true;
                    }
                }
            }
            else if (definedOption.IndexOf(OPTION_EXTERNAL2) >= 0)
            {
                foreach (eSensorRange r in ENABLED_SENSOR_RANGE_EX2)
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
        /// Accepts a level up to five times the range: with range 2, a level of 10 passes and 10.5
        /// fails.
        /// </summary>
        internal override bool isMaximumAllowableSensorLevel(string element, double range, double level)
        {
            return ((level > (range * MAXIMUM_ALLOWABLE_SENSOR_RANGE_TIMES)) ? false : true);
        }

        /// <summary>
        /// Both bounds are inclusive: 0.000001 and 9.999 pass, while 10 fails.
        /// </summary>
        internal override bool isDefinedSensorRatio(string element, double ratio)
        {
            if ((ratio < MIN_SENSOR_RATIO) || (MAX_SENSOR_RATIO < ratio))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses the same substring test as isDefinedSensorRange, so the two agree on whether an
        /// external option exists.
        /// </summary>
        internal override bool isDefinedExternalOption()
        {
            string definedOption = getDefinedOption();
            if ((definedOption.IndexOf(OPTION_EXTERNAL1) >= 0) ||
                (definedOption.IndexOf(OPTION_EXTERNAL2) >= 0))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Virtual so that a derived class can name another command system for initializeCommand.
        /// </summary>
        protected virtual string getDefinedSeries()
        {
            return SERIES_WT300;
        }

        public override int getEnabledRemoteInterfaceCount()
        {
            return ENABLED_REMOTE_INTERFACE_TABLE.Length;
        }

        /// <summary>
        /// The index must be from 0 to getEnabledRemoteInterfaceCount() - 1, or the array access
        /// throws IndexOutOfRangeException.
        /// </summary>
        public override cInstrument.eRemoteInterface getEnabledRemoteInterface(int index)
        {
            return ENABLED_REMOTE_INTERFACE_TABLE[index];
        }

        public override int getEnabledRS232BoudRateCount()
        {
            return ENABLED_RS232_BOUD_RATE_TABLE.Length;
        }

        /// <summary>
        /// The index must be from 0 to getEnabledRS232BoudRateCount() - 1, or the array access
        /// throws IndexOutOfRangeException.
        /// </summary>
        public override cInstrumentSub.eRS232BoudRate getEnabledRS232BoudRate(int index)
        {
            return ENABLED_RS232_BOUD_RATE_TABLE[index];
        }

        /// <summary>
        /// Over USBTMC the parameter is converted with convertParameter2SerialNumber before it is
        /// stored; getRemoteParameter applies the reverse conversion, so callers see the same form
        /// in both directions.
        /// </summary>
        public override int setRemoteParameter(string parameter)
        {
            if (getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                return base.setRemoteParameter(convertParameter2SerialNumber(parameter));
            }
            return base.setRemoteParameter(parameter);
        }

        /// <summary>
        /// The USBTMC case must mirror setRemoteParameter, or a stored value would come back in the
        /// wrong form.
        /// </summary>
        public override string getRemoteParameter()
        {
            if (getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                return convertSerialNumber2Parameter(base.getRemoteParameter());
            }
            return base.getRemoteParameter();
        }

        /// <summary>
        /// The header setting is sent before the model and serial queries, whose replies are then
        /// used after only removing double quotes.
        /// </summary>
        public override int open()
        {
            int status = STATUS_SUCCESS;

            // Open Request
            status = base.open();
            if (status != STATUS_SUCCESS) { return status; }

            // Switch to command of abbreviate style.
            status = enableCommandHeader(0);
            if (status != STATUS_SUCCESS) { return status; }

            // The model is stored before the serial number is queried, so if the serial query
            // fails, the connected model is already set while the serial number is not.
            string model = string.Empty;
            status = recvSystemModel(ref model);
            if (status != STATUS_SUCCESS) { return status; }
            setConnectedModel(model);

            string serialNumber = string.Empty;
            status = recvSystemSerialNumber(ref serialNumber);
            if (status != STATUS_SUCCESS) { return status; }
            setConnectedSerialNumber(serialNumber);

            return STATUS_SUCCESS;
        }

        /// <summary>
        /// Removes every double-quote character from the reply, so a reply of "WT310" in quotes
        /// yields WT310. On failure the caller's model is left untouched.
        /// </summary>
        private int recvSystemModel(ref string model)
        {
            int status = STATUS_SUCCESS;
            string context = string.Empty;

            status = query(":SYST:MOD?", ref context);
            if (status != STATUS_SUCCESS) { return status; }

            model = context.Replace("\"", "");
            return STATUS_SUCCESS;
        }

        /// <summary>
        /// Handles the reply the same way as recvSystemModel: quotes are stripped, and the serial
        /// number is left untouched on failure.
        /// </summary>
        private int recvSystemSerialNumber(ref string serialNumber)
        {
            int status = STATUS_SUCCESS;
            string context = string.Empty;

            status = query(":SYST:SER?", ref context);
            if (status != STATUS_SUCCESS) { return status; }

            serialNumber = context.Replace("\"", "");
            return STATUS_SUCCESS;
        }

        /// <summary>
        /// Sends ":COMM:HEAD 1", the opposite of the 0 that open and initializeCommand send.
        /// </summary>
        internal override int backupStandby()
        {
            return enableCommandHeader(1);
        }

        /// <summary>
        /// The steps run in a fixed order and stop at the first nonzero status; commands already
        /// sent stay applied.
        /// </summary>
        public override int initializeConfiguration()
        {
            int status = STATUS_SUCCESS;

            // A closed connection returns STATUS_FAILURE_PARAM (-2) before anything is sent.
            if (isOpened() == false) { return STATUS_FAILURE_PARAM; }

            // Initialize Command
            status = initializeCommand();
            if (status != STATUS_SUCCESS) { return status; }

            // Initialize Integrate
            status = initializeIntegrate();
            if (status != STATUS_SUCCESS) { return status; }

            // Initialize Sample
            status = initializeSample();
            if (status != STATUS_SUCCESS) { return status; }

            // Initialize Format
            status = initializeFormat();
            if (status != STATUS_SUCCESS) { return status; }

            // Initialize Etcetera
            status = initializeEtcetera();
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        /// <summary>
        /// Repeats the header setting from open and then sends ":SYST:COMM:COMM " with the
        /// getDefinedSeries() value, which is WT300 for this class.
        /// </summary>
        private int initializeCommand()
        {
            int status = STATUS_SUCCESS;

            // Switch to command of abbreviate style.
            status = enableCommandHeader(0);
            if (status != STATUS_SUCCESS) { return status; }

            // Switch to command system of the defined series.
            status = sendSystemCommandType(getDefinedSeries());
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        /// <summary>
        /// For example, 0 builds ":COMM:HEAD 0".
        /// </summary>
        private int enableCommandHeader(int value)
        {
            string cmd = string.Empty;

            cmd = ":COMM:HEAD " + value.ToString();
            return send(cmd);
        }

        private int sendSystemCommandType(string type)
        {
            string cmd = string.Empty;

            cmd = ":SYST:COMM:COMM " + type;
            return send(cmd);
        }

        /// <summary>
        /// A reset is sent in every case, but a stop is sent first only when the reply equals
        /// "STAR" exactly; this is a case-sensitive comparison, so any other reply text skips the
        /// stop.
        /// </summary>
        private int initializeIntegrate()
        {
            int status = STATUS_SUCCESS;
            string state = string.Empty;

            // Query Integrate State
            status = recvIntegrateState(ref state);
            if (status != STATUS_SUCCESS) { return status; }

            // IF State IS START, STOP INTEGRATE.
            if (state == "STAR")
            {
                // Stop Integrate
                status = stopIntegrate();
                if (status != STATUS_SUCCESS) { return status; }
            }

            // Reset Integrate
            status = resetIntegrate();
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        /// <summary>
        /// The raw reply is passed back unchanged for the caller to compare.
        /// </summary>
        private int recvIntegrateState(ref string value)
        {
            string cmd = string.Empty;

            cmd = ":INTEG:STAT?";
            return query(cmd, ref value);
        }

        private int stopIntegrate()
        {
            string cmd = string.Empty;

            cmd = ":INTEG:STOP";
            return send(cmd);
        }

        private int resetIntegrate()
        {
            string cmd = string.Empty;

            cmd = ":INTEG:RES";
            return send(cmd);
        }

        /// <summary>
        /// All three hold modes are turned off before the rate is sent. The rate string from
        /// getSamplingRate is sent verbatim.
        /// </summary>
        private int initializeSample()
        {
            int status = STATUS_SUCCESS;

            // Send OFF to Hold
            status = sendHold("OFF");
            if (status != STATUS_SUCCESS) { return status; }

            // Send OFF to Max-Hold
            status = sendMaxHold("OFF");
            if (status != STATUS_SUCCESS) { return status; }

            // Send OFF to Numeric-Hold
            status = sendNumericHold("OFF");
            if (status != STATUS_SUCCESS) { return status; }

            // Send Sample Rate
            status = sendSampleRate(getSamplingRate());
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        private int sendHold(string value)
        {
            string cmd = string.Empty;

            cmd = ":HOLD " + value;
            return send(cmd);
        }

        private int sendMaxHold(string value)
        {
            string cmd = string.Empty;

            cmd = ":MEAS:MHOL " + value;
            return send(cmd);
        }

        private int sendNumericHold(string value)
        {
            string cmd = string.Empty;

            cmd = ":NUM:HOLD " + value;
            return send(cmd);
        }

        /// <summary>
        /// This series sends ":RATE ", while cWT200 uses ":SAMP:RATE ".
        /// </summary>
        private int sendSampleRate(string rate)
        {
            string cmd = string.Empty;

            cmd = ":RATE " + rate;
            return send(cmd);
        }

        /// <summary>
        /// Sends ":SYST:RES 5", ":NUM:FORM ASC" and ":NUM:NORM:NUM 1"; with one item set,
        /// queryInputValue reads only the item written at index 1.
        /// </summary>
        private int initializeFormat()
        {
            int status = STATUS_SUCCESS;

            // Send resolution.
            status = sendSystemResolution(DATA_RESOLUTION);
            if (status != STATUS_SUCCESS) { return status; }

            // Send foromat.
            status = sendNumericFormat(DATA_FORMAT_TYPE_ASCII);
            if (status != STATUS_SUCCESS) { return status; }

            // Send item count.
            status = sendNumericNormalNumber(1);
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        private int sendSystemResolution(int resolution)
        {
            string cmd = string.Empty;

            cmd = ":SYST:RES " + resolution.ToString();
            return send(cmd);
        }

        private int sendNumericFormat(string format)
        {
            string cmd = string.Empty;

            cmd = ":NUM:FORM " + format;
            return send(cmd);
        }

        private int sendNumericNormalNumber(int number)
        {
            string cmd = string.Empty;

            cmd = ":NUM:NORM:NUM " + number.ToString();
            return send(cmd);
        }

        /// <summary>
        /// The crest factor comes from the inherited DEFAULT_CREST_FACTOR_VALUE, and the filter is
        /// set on bit 0, the UPD bit that recvUpdated tests.
        /// </summary>
        private int initializeEtcetera()
        {
            int status = STATUS_SUCCESS;

            // Crest Factor
            status = sendCrestFactor(DEFAULT_CREST_FACTOR_VALUE);
            if (status != STATUS_SUCCESS) { return status; }

            // Filter
            status = sendStatusFilter(0, "FALL");
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        private int sendCrestFactor(int crestFactor)
        {
            string cmd = string.Empty;

            cmd = ":INP:CFAC " + crestFactor.ToString();
            return send(cmd);
        }

        /// <summary>
        /// Converts the zero-based bit to a one-based filter number: bit 0 with "FALL" builds
        /// ":STAT:FILT1 FALL".
        /// </summary>
        private int sendStatusFilter(int bit, string filter)
        {
            string cmd = string.Empty;

            cmd = ":STAT:FILT" + (bit + 1).ToString() + " " + filter;
            return send(cmd);
        }

        /// <summary>
        /// A NONE wiring type sends nothing and still returns success; any other type must be a key
        /// of the inherited WIRING_CONVERTER. The element argument is ignored.
        /// </summary>
        internal override int selectWiring(string element, cTargetInstrument.eWiringType wiringType)
        {
            int status = STATUS_SUCCESS;

            if (wiringType != cTargetInstrument.eWiringType.NONE)
            {
                status = sendInputWiring(WIRING_CONVERTER[wiringType]);
                if (status != STATUS_SUCCESS) { return status; }
            }

            return STATUS_SUCCESS;
        }

        private int sendInputWiring(string wiring)
        {
            string cmd = string.Empty;

            cmd = ":INP:WIR " + wiring;
            return send(cmd);
        }

        /// <summary>
        /// Sets the input mode for the item, then writes item 1. For example, element "1" with
        /// CURRENT builds ":NUM:NORM:ITEM1 I,1". A unit without an entry in
        /// MEASURED_VALUE_CONVERTER throws KeyNotFoundException before anything is sent.
        /// </summary>
        internal override int selectMeasurementElement(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item)
        {
            int status = STATUS_SUCCESS;

            status = sendInputMode(MEASUREMENT_ITEM_CONVERTER[item]);
            if (status != STATUS_SUCCESS) { return status; }

            status = sendNumericNormalItem(DATA_INDEX, element, MEASURED_VALUE_CONVERTER[type]);
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        /// <summary>
        /// Same as selectMeasurementElement, except that the element is replaced by "SIGM"; for
        /// example, ACTIVE_POWER builds ":NUM:NORM:ITEM1 P,SIGM".
        /// </summary>
        internal override int selectMeasurementSigma(string element, cTargetInstrument.eMeasurementUnit type, cTargetInstrument.eMeasurementItem item)
        {
            int status = STATUS_SUCCESS;

            status = sendInputMode(MEASUREMENT_ITEM_CONVERTER[item]);
            if (status != STATUS_SUCCESS) { return status; }

            status = sendNumericNormalItem(DATA_INDEX, "SIGM", MEASURED_VALUE_CONVERTER[type]);
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        private int sendInputMode(string mode)
        {
            string cmd = string.Empty;

            cmd = ":INP:MODE " + mode;
            return send(cmd);
        }

        /// <summary>
        /// The function comes before the element in the command, separated by a comma with no
        /// space.
        /// </summary>
        private int sendNumericNormalItem(int index, string element, string function)
        {
            string cmd = string.Empty;

            cmd = ":NUM:NORM:ITEM" + (index).ToString() + " " + function + "," + element;
            return send(cmd);
        }

        /// <summary>
        /// The element argument is ignored: one range command is sent for the whole instrument.
        /// </summary>
        internal override int selectInputVoltageRange(string element, string range)
        {
            string cmd = string.Empty;

            cmd = ":INP:VOLT:RANG " + range;
            return send(cmd);
        }

        /// <summary>
        /// When external is true, "EXT," is put before the range, which gives ":INP:CURR:RANG EXT,"
        /// followed by the range; the element argument is ignored.
        /// </summary>
        internal override int selectInputCurrentRange(string element, string range, bool external)
        {
            string cmd = string.Empty;
            string append = string.Empty;

            if (external)
            {
                append = "EXT,";
            }

            cmd = ":INP:CURR:RANG " + append + range;
            return send(cmd);
        }

        /// <summary>
        /// The element argument is ignored, and the ratio is sent with the ALL suffix.
        /// </summary>
        internal override int enterSensorRatio(string element, string ratio)
        {
            return sendInputCurrentSensorRatio(ratio);
        }

        private int sendInputCurrentSensorRatio(string ratio)
        {
            string cmd = string.Empty;

            cmd = ":INP:CURR:SRAT:ALL " + ratio;
            return send(cmd);
        }

        /// <summary>
        /// Returns the raw reply text; parsing is left to the caller.
        /// </summary>
        internal override int queryInputValue(ref string value)
        {
            return recvNumericNormalValue(ref value);
        }

        private int recvNumericNormalValue(ref string value)
        {
            string cmd = string.Empty;

            cmd = ":NUM:NORM:VAL?";
            return query(cmd, ref value);
        }

        /// <summary>
        /// Only bit 0 is tested: a register value of 3 gives true, while 2 gives false.
        /// </summary>
        internal override int recvUpdated(ref bool isUpdated)
        {
            int status = STATUS_SUCCESS;
            int register = 0;

            // Receive Status Extended Event Register to Conditinal Register.
            status = recvStatusExtendedRegister(ref register);
            if (status != STATUS_SUCCESS) { return status; }

            // Calicuratte Condition Register
            isUpdated = (((register & CONDITION_REGISTER_UPD) != 0) ? true : false);

            return STATUS_SUCCESS;
        }

        /// <summary>
        /// int.Parse throws FormatException if the reply is not plain integer text; on a failed
        /// query, the register is left unchanged.
        /// </summary>
        private int recvStatusExtendedRegister(ref int register)
        {
            int status = STATUS_SUCCESS;
            string register_buffer = string.Empty;

            status = query(":STAT:EESR?", ref register_buffer);
            if (status != STATUS_SUCCESS) { return status; }

            register = int.Parse(register_buffer);

            return STATUS_SUCCESS;
        }
    }
}
