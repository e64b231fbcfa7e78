/*
 * Drives one reference source model. It turns requested voltage or current levels into range
 * values using full-scale tables scanned smallest first. It builds command strings and hands them
 * to the base class send and query methods, and it decodes a status condition register into
 * unstable and trip flags. The constructor registers the USB product id, model name and DC mode
 * with the base class. initializeConfiguration sends four setup commands in a fixed order. Range
 * commands select the function before the range, while level commands send only the level.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// Reports a single unit through getMaxUnit and three remote interfaces, whose order in
    /// ENABLED_REMOTE_INTERFACE_TABLE defines the indexes used by getEnabledRemoteInterface.
    /// </summary>
    public class c2560A : cReferenceInstrument
    {
        internal const string MODEL_2560A = "2560A";
        private const UInt16 USB_PRODUCT_ID = 0x004F;
        #region "table"
        /// <summary>
        /// The position here is the index accepted by getEnabledRemoteInterface, and membership
        /// decides whether convertRemoteInterface2ImageFileName looks up an image name at all.
        /// </summary>
        private readonly cInstrument.eRemoteInterface[] ENABLED_REMOTE_INTERFACE_TABLE = {
            cInstrument.eRemoteInterface.USBTMC,
            cInstrument.eRemoteInterface.GPIB,
            cInstrument.eRemoteInterface.VXI11
        };
        /// <summary>
        /// Keys must cover every entry of ENABLED_REMOTE_INTERFACE_TABLE, because the lookup after
        /// the membership check uses the indexer and throws KeyNotFoundException on a missing key.
        /// </summary>
        private readonly Dictionary<cInstrument.eRemoteInterface, string> REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = new Dictionary<cInstrument.eRemoteInterface, string>()
        {
            { cInstrument.eRemoteInterface.USBTMC, "2560A_USB.png" },
            { cInstrument.eRemoteInterface.GPIB, "2560A_GPIB.png" },
            { cInstrument.eRemoteInterface.VXI11, "2560A_ETHERNET.png" }
        };
        /// <summary>
        /// Maps a function to the token sent by sendFunction; only voltage and current have
        /// entries, so looking up any other function throws.
        /// </summary>
        private readonly Dictionary <eFunction, string> FUNCTION_CONVERT_TABLE = new Dictionary<eFunction, string>()
        {
            { eFunction.VOLTAGE, FUNCTION_COMMAND_VOLTAGE},
            { eFunction.CURRENT, FUNCTION_COMMAND_CURRENT},
        };
        #endregion
        #region "const"
        private const string FUNCTION_COMMAND_VOLTAGE = "VOLT";
        private const string FUNCTION_COMMAND_CURRENT = "CURR";
        #endregion
        #region "status condition register definition"
        /// <summary>
        /// Bit positions in the integer returned by :STAT:COND?; the DUMMY members only hold places
        /// so that later members keep their positions, for example OUC stays at bit 10.
        /// </summary>
        private enum eConditionRegisterBit
        {
            EOS,
            OUT,
            ERJC,
            SCG,
            IRJC,
            EMR1,
            DUMMY6,
            EMR2,
            EMR3,
            DUMMY9,
            OUC,
            OSC,
            VLMT,
            DUMMY13,
            CID,
            RJON,
        }
        /// <summary>
        /// Single-bit masks built from the positions above: SCG is 1 &lt;&lt; 3 = 8, OUC is 1024,
        /// OSC 2048, VLMT 4096 and CID 16384.
        /// </summary>
        private const int COND_REG_SCG = 1 << (int)eConditionRegisterBit.SCG;
        private const int COND_REG_OUC = 1 << (int)eConditionRegisterBit.OUC;
        private const int COND_REG_OSC = 1 << (int)eConditionRegisterBit.OSC;
        private const int COND_REG_VLMT = 1 << (int)eConditionRegisterBit.VLMT;
        private const int COND_REG_CID = 1 << (int)eConditionRegisterBit.CID;
        #endregion
        #region "range definition"
        /// <summary>
        /// Declared smallest first, and the range search relies on Enum.GetValues returning this
        /// ascending order so that it picks the smallest range that fits.
        /// </summary>
        private enum eVoltageRange
        {
            __100mV,
            ____1_V,
            ___10_V,
            __100_V,
            _1000_V,
        }
        /// <summary>
        /// Nominal value written back through the ref parameter once a range is chosen.
        /// </summary>
        private readonly Dictionary < eVoltageRange, double> VOLTAGE_RANGE_CONVERTER = new Dictionary<eVoltageRange, double>()
        {
            { eVoltageRange.__100mV, 0.1 },
            { eVoltageRange.____1_V, 1 },
            { eVoltageRange.___10_V, 10 },
            { eVoltageRange.__100_V, 100 },
            { eVoltageRange._1000_V, 1000 },
        };
        /// <summary>
        /// Largest magnitude each range accepts, 1.2 times its nominal value, so a level of 1.1
        /// still stays on the 1 V range.
        /// </summary>
        private readonly Dictionary<eVoltageRange, double> VOLTAGE_RANGE_2_FULL_SCALE_TABLE = new Dictionary<eVoltageRange, double>()
        {
            { eVoltageRange.__100mV, 0.12 },
            { eVoltageRange.____1_V,  1.2 },
            { eVoltageRange.___10_V,   12 },
            { eVoltageRange.__100_V,  120 },
            { eVoltageRange._1000_V, 1200 },
        };
        /// <summary>
        /// Also declared smallest first, which the current range search depends on.
        /// </summary>
        private enum eCurrentRange
        {
            __100uA,
            ____1mA,
            ___10mA,
            __100mA,
            ____1_A,
            ___10_A,
            ___30_A,
        }
        private readonly Dictionary<eCurrentRange, double> CURRENT_RANGE_CONVERTER = new Dictionary<eCurrentRange, double>()
        {
            { eCurrentRange.__100uA, 0.0001 },
            { eCurrentRange.____1mA, 0.001  },
            { eCurrentRange.___10mA, 0.01   },
            { eCurrentRange.__100mA, 0.1    },
            { eCurrentRange.____1_A, 1      },
            { eCurrentRange.___10_A, 10     },
            { eCurrentRange.___30_A, 30     },
        };
        /// <summary>
        /// Upper limits for zero or positive levels; the 30 A range accepts up to 36.
        /// </summary>
        private readonly Dictionary<eCurrentRange, double> CURRENT_RANGE_2_PLUS_FULL_SCALE_TABLE = new Dictionary<eCurrentRange, double>()
        {
            { eCurrentRange.__100uA, 0.00012 },
            { eCurrentRange.____1mA,  0.0012 },
            { eCurrentRange.___10mA,   0.012 },
            { eCurrentRange.__100mA,    0.12 },
            { eCurrentRange.____1_A,     1.2 },
            { eCurrentRange.___10_A,      12 },
            { eCurrentRange.___30_A,      36 },
        };
        /// <summary>
        /// Lower limits for negative levels; the -0 entry means no negative level fits the 30 A
        /// range, so negative currents below -12 find no range.
        /// </summary>
        private readonly Dictionary<eCurrentRange, double> CURRENT_RANGE_2_MINUS_FULL_SCALE_TABLE = new Dictionary<eCurrentRange, double>()
        {
            { eCurrentRange.__100uA, -0.00012 },
            { eCurrentRange.____1mA,  -0.0012 },
            { eCurrentRange.___10mA,   -0.012 },
            { eCurrentRange.__100mA,    -0.12 },
            { eCurrentRange.____1_A,     -1.2 },
            { eCurrentRange.___10_A,      -12 },
            { eCurrentRange.___30_A,       -0 }, // special protection for not outputing minus current
        };
        #endregion
        #region "member"
        // could be set from homePreset.csv and fileToLoad.csv
        private string imageFileName = string.Empty;
        #endregion

        public c2560A() : base()
        {
            setUsbProductId(USB_PRODUCT_ID);
            setDefinedModel(MODEL_2560A);
            setAcDc(eAcDc.DC, true);
        }
        public override int getMaxUnit()
        {
            return (MAX_2560A_UNIT);
        }
        private const int MAX_2560A_UNIT = 1;
        #region "override"
        internal void setImageFileName(string name)
        {
            imageFileName = name;
        }
        /// <summary>
        /// A non-empty imageFileName set through setImageFileName overrides the table for every
        /// interface; otherwise an interface outside ENABLED_REMOTE_INTERFACE_TABLE yields an empty
        /// string instead of a lookup.
        /// </summary>
        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i)
        {
            if (imageFileName != string.Empty)
            {
                return (imageFileName);
            }
            if (Array.IndexOf(ENABLED_REMOTE_INTERFACE_TABLE, i) < 0)
            {
                return (string.Empty);
            }
            return(REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE [i]);
        }
        /// <summary>
        /// Returns the first range, smallest first, whose full scale covers the level's magnitude,
        /// so the sign is ignored. Example: 1.5 exceeds 1.2 but fits 12, so range becomes 10. For
        /// 1500, which exceeds 1200, range is left unchanged and false is returned.
        /// </summary>
        internal override bool convertVoltageLevel2VoltageRange(double levelValue, ref double range)
        {
            foreach (eVoltageRange r in Enum.GetValues(typeof(eVoltageRange)))
            {
                if (Math.Abs (levelValue) <= VOLTAGE_RANGE_2_FULL_SCALE_TABLE[r])
                {
                    range = VOLTAGE_RANGE_CONVERTER[r];
                    return (true);
                }
            }
            return (false);
        }
        /// <summary>
        /// Negative levels are checked against the minus table, and zero or positive ones against
        /// the plus table, each scanned smallest first. Examples: 20 first fits 36, giving 30; -5
        /// first fits -12, giving 10; -20 fits no entry, so false is returned and range is
        /// unchanged.
        /// </summary>
        internal override bool convertCurrentLevel2CurrentRange(double levelValue, ref double range)
        {
            if (levelValue < 0)
            {
                foreach (eCurrentRange r in Enum.GetValues(typeof(eCurrentRange)))
                {
                    if (levelValue >= CURRENT_RANGE_2_MINUS_FULL_SCALE_TABLE[r])
                    {
                        range = CURRENT_RANGE_CONVERTER[r];
                        return (true);
                    }
                }
            }
            else
            {
                foreach (eCurrentRange r in Enum.GetValues(typeof(eCurrentRange)))
                {
                    if (levelValue <= CURRENT_RANGE_2_PLUS_FULL_SCALE_TABLE[r])
                    {
                        range = CURRENT_RANGE_CONVERTER[r];
                        return (true);
                    }
                }
            }
            return (false);
        }
        /// <summary>
        /// Sensor levels reuse the voltage tables unchanged.
        /// </summary>
        internal override bool convertSensorLevel2SensorRange(double levelValue, ref double range)
        {
            // がばがば
            return (convertVoltageLevel2VoltageRange(levelValue, ref range));
        }
        #endregion
        public override int getEnabledRemoteInterfaceCount()
        {
            return (ENABLED_REMOTE_INTERFACE_TABLE.Length);
        }
        /// <summary>
        /// index must lie between 0 and getEnabledRemoteInterfaceCount() - 1; any other value makes
        /// the array access throw IndexOutOfRangeException.
        /// </summary>
        public override cInstrument.eRemoteInterface getEnabledRemoteInterface(int index)
        {
            return(ENABLED_REMOTE_INTERFACE_TABLE[index]);
        }
        /// <summary>
        /// open and close add nothing to the base class behaviour.
        /// </summary>
        public override int open()
        {
            return (base.open());
        }
        public override int close()
        {
            return (base.close());
        }
        /// <summary>
        /// Each step returns the first code other than NO_ERROR at once, so later commands are not
        /// sent after a failure; NO_ERROR comes back only when all four succeed.
        /// </summary>
        public override int initializeConfiguration()
        {
            int e = NO_ERROR;
            // for command encoding protection
            e = sendCommandHeader(0);
            if (e != NO_ERROR) {
                return (e);
            }
            // for unlocking user calibration mode
            e = sendUserCalibrationPassword(string.Empty);
            if (e != NO_ERROR)
            {
                return (e);
            }
            // disable deviation
            e = sendDeviationPreset(0);
            if (e != NO_ERROR)
            {
                return (e);
            }
            // set divider equivalent to divide by one
            e = sendDividerDenominator(10);
            if (e != NO_ERROR)
            {
                return (e);
            }
            return (e);
        }
        // define internal command string by yourself
        #region "command"
        private int sendCommandHeader(int value)
        {
            return (send(":COMM:HEAD " + value.ToString()));
        }
        private int sendUserCalibrationPassword(string password)
        {
            // The password is wrapped in double quotes, so an empty password is sent as :CAL:PASS
            // followed by two quote characters.
            return (send(":CAL:PASS " + "\"" + password + "\""));
        }
        private int sendDeviationPreset(double preset)
        {
            return (send(":DEV:PRES " + preset.ToString()));
        }
        private int sendDeviationValue(int value)
        {
            return (send(":DEV:VAL " + value.ToString()));
        }
        private int sendDividerDenominator(int value)
        {
            return (send(":DIV:DEN " + value.ToString()));
        }
        private int sendDividerNumerator(int value)
        {
            return (send(":DIV:NUM " + value.ToString()));
        }
        /// <summary>
        /// Both overloads send nothing and report success, so callers can invoke them on this model
        /// with no effect.
        /// </summary>
        internal override int selectOutput(eFunction function, bool external)
        {
            // 2750A and 2760A doesn't have a connector selection
            // 2560A output always enabled
            return (NO_ERROR);
        }
        internal override int selectOutput(eWiringType type, int priorityIndex)
        {
            // 2750A and 2760A doesn't have a wiring type selection
            // 2560A output always enabled
            return (NO_ERROR);
        }
        private int sendFunction(string function)
        {
            return (send(":SOUR:FUNC " + function));
        }
        private int sendSourceRange(string range)
        {
            return (send(":SOUR:RANG " + range));
        }
        private int sendSourceSLevelValueAuto(string value)
        {
            return (send(":SOUR:SLEV:AUTO " + value));
        }
        /// <summary>
        /// The function command goes first so that the range command that follows applies to
        /// voltage; if it fails, no range is sent.
        /// </summary>
        internal override int sendSourceVoltageRange(string range)
        {
            int e = NO_ERROR;
            e = sendFunction(FUNCTION_CONVERT_TABLE[eFunction.VOLTAGE]);
            if (e != NO_ERROR)
            {
                return (e);
            }
            return (sendSourceRange(range));
        }
        /// <summary>
        /// Sends only the level, with no function command of its own.
        /// </summary>
        internal override int sendSourceVoltageLevelValue(string value)
        {
            return (sendSourceSLevelValueAuto(value));
        }
        /// <summary>
        /// Uses the same two-step order as the voltage version, selecting current before sending
        /// the range.
        /// </summary>
        internal override int sendSourceCurrentRange(string range)
        {
            int e = NO_ERROR;
            e = sendFunction(FUNCTION_CONVERT_TABLE[eFunction.CURRENT]);
            if (e != NO_ERROR)
            {
                return (e);
            }
            return (sendSourceRange(range));
        }
        internal override int sendSourceCurrentLevelValue(string value)
        {
            return (sendSourceSLevelValueAuto(value));
        }
        /// <summary>
        /// Sensor ranges are sent as voltage ranges, which also selects the voltage function.
        /// </summary>
        internal override int sendSourceSensorRange(string range)
        {
            // がばがば
            return(sendSourceVoltageRange (range));
        }
        internal override int sendSourceSensorLevelValue(string value)
        {
            return (sendSourceSLevelValueAuto(value));
        }
        internal override int sendOutputState(string state)
        {
            return (send(":OUTP:STAT " + state));
        }
        /// <summary>
        /// Reads the register once and derives every flag from that value; isNotCorrectedConfig is
        /// always false. The trip mask OUC|OSC|VLMT|CID is 23552. A reading of 1024 sets each trip
        /// flag only if hasFunction reports that function, while 8 sets just isUnstable. On a read
        /// error the flags keep their incoming values.
        /// </summary>
        internal override int checkInstrumentCondition (ref bool isUnstable, ref bool isNotCorrectedConfig, ref bool isVoltageTripped, ref bool isCurrentTripped)
        {
            int e = NO_ERROR;
            int cr = 0;
            e = recvStatusCondition(ref cr);
            if (e != NO_ERROR)
            {
                return (e);
            }
            isUnstable = (cr & COND_REG_SCG) != 0;
            isNotCorrectedConfig = false;
            isVoltageTripped = ((cr & (COND_REG_OUC | COND_REG_OSC | COND_REG_VLMT | COND_REG_CID)) != 0) && hasFunction(eFunction.VOLTAGE);
            isCurrentTripped = ((cr & (COND_REG_OUC | COND_REG_OSC | COND_REG_VLMT | COND_REG_CID)) != 0) && hasFunction(eFunction.CURRENT);
            return (e);
        }
        /// <summary>
        /// The reply must be a plain decimal integer, or Int32.Parse throws instead of returning an
        /// error code; on a query error, condition is left unchanged.
        /// </summary>
        private int recvStatusCondition(ref int condition)
        {
            int e = NO_ERROR;
            string recv = string.Empty;
            e = query(":STAT:COND?", ref recv);
            if (e != NO_ERROR)
            {
                return (e);
            }
            condition = Int32.Parse(recv);
            return (e);
        }
        #endregion
    }
}
