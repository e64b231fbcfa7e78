/*
 * Adapts the cWT100 behaviour to the WT200 series by answering capability checks from per-model
 * tables and by renaming numeric model codes at identification. Every model-dependent check keys
 * on getDefinedModel(): WT230 selects the multi-phase image names and the middle-current range
 * check, and any other model selects the single-phase and low-current variants.
 * initializeConfiguration runs the base configuration first, then sends this series' sampling-rate
 * and crest-factor commands.
 */
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    public class cWT200 : cWT100
    {
        internal const string SERIES_WT200 = "WT200";
        internal const string MODEL_760401 = "760401";
        internal const string MODEL_760502 = "760502";
        internal const string MODEL_760503 = "760503";
        internal const string MODEL_WT210 = "WT210";
        internal const string MODEL_WT230 = "WT230";

        private const double MAX_SENSOR_RATIO = 9999.0D;
        private const double MIN_SENSOR_RATIO = 0.001;

        private const int STATUS_SUCCESS = 0;

        /// <summary>
        /// Read only by recvIdentify: 760401 becomes WT210, and both 760502 and 760503 become
        /// WT230.
        /// </summary>
        private readonly Dictionary<string, string> MODEL_CONVERTER = new Dictionary<string, string>
        {
            { MODEL_760401, MODEL_WT210 },
            { MODEL_760502, MODEL_WT230 },
            { MODEL_760503, MODEL_WT230 },
        };

        /// <summary>
        /// Each unit table holds both the numeric codes and the WT210/WT230 names as keys, so a
        /// lookup succeeds with either form; a model found in neither form makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, bool> MODEL_2_UNIT1_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_760401,  true },
            {   MODEL_760502,  true },
            {   MODEL_760503,  true },
            {   MODEL_WT210,   true },
            {   MODEL_WT230,   true },
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT2_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_760401, false },
            {   MODEL_760502, false },
            {   MODEL_760503,  true },
            {   MODEL_WT210,  false },
            {   MODEL_WT230,   true },
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT3_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_760401, false },
            {   MODEL_760502,  true },
            {   MODEL_760503,  true },
            {   MODEL_WT210,  false },
            {   MODEL_WT230,   true },
        };

        private readonly Dictionary<string, bool> MODEL_2_SIGMA_DEFINED_TABLE = new Dictionary<string, bool>
        {
            {   MODEL_760401, false },
            {   MODEL_760502,  true },
            {   MODEL_760503,  true },
            {   MODEL_WT210,  false },
            {   MODEL_WT230,   true },
        };

        /// <summary>
        /// Six accepted rates: 0.1, 0.25, 0.5, 1, 2 and 5.
        /// </summary>
        private readonly double[] DEFINED_SAMPLING_RATE_TABLE =
        {
            100.0D / 1000.0D, 250.0D / 1000.0D, 500.0D / 1000.0D, 1.0D, 2.0D, 5.0D
        };

        public cWT200()
        {
        }

        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i)
        {
            if(getDefinedModel() == MODEL_WT230)
            {
                return convertRemoteInterface2ImageFileNameForMultiPhase(i);
            }
            return convertRemoteInterface2ImageFileNameForSinglePhase(i);
        }

        /// <summary>
        /// Returns true at the first table entry that isAllowableError accepts for the requested
        /// rate; for example, 0.25 matches the second entry, while 3 matches none and gives false.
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
        /// Element numbers 1 to 3 pick a table; any other number returns false without a lookup.
        /// For example, WT210 with element 2 gives false and WT230 with element 3 gives true.
        /// </summary>
        internal override bool isDefinedElement(int element)
        {
            bool isDefined = false;
            string definedModel = getDefinedModel();

            if (element == 1)
            {
                isDefined = MODEL_2_UNIT1_DEFINED_TABLE[definedModel];
            }
            else if (element == 2)
            {
                isDefined = MODEL_2_UNIT2_DEFINED_TABLE[definedModel];
            }
            else if (element == 3)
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
        /// The element argument is ignored; only the model decides which inherited range check is
        /// used.
        /// </summary>
        internal override bool isDefinedCurrentRange(string element, double range)
        {
            if(getDefinedModel() == MODEL_WT230)
            {
                return isDefinedCurrentRangeForMiddleCurrent(range);
            }

            return isDefinedCurrentRangeForLowCurrent(range);
        }

        /// <summary>
        /// Both bounds are inclusive: 0.001 and 9999 pass, while 0.0005 and 10000 fail.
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
        /// The base call writes into tempModel, so the caller's model stays unchanged when
        /// identification fails. On success, 760503 is returned as WT230, and a model missing from
        /// MODEL_CONVERTER is passed through as received.
        /// </summary>
        protected override int recvIdentify(ref string vendor, ref string model, ref string serialNumber)
        {
            int status = STATUS_SUCCESS;

            string convertedModel = string.Empty;
            string tempModel = string.Empty;

            status = base.recvIdentify(ref vendor, ref tempModel, ref serialNumber);
            if (status != STATUS_SUCCESS) { return status; }

            if (MODEL_CONVERTER.TryGetValue(tempModel, out convertedModel))
            {
                model = convertedModel;
            }
            else
            {
                model = tempModel;
            }
            return STATUS_SUCCESS;
        }

        /// <summary>
        /// Steps run in order and stop at the first nonzero status; settings already sent by
        /// earlier steps stay in effect.
        /// </summary>
        public override int initializeConfiguration()
        {
            int status = STATUS_SUCCESS;

            status = base.initializeConfiguration();
            if (status != STATUS_SUCCESS) { return status; }

            // Set Sampling Rate
            status = sendSampleRate(getSamplingRate());
            if (status != STATUS_SUCCESS) { return status; }

            // Crest Factor
            status = sendCrestFactor(DEFAULT_CREST_FACTOR_VALUE);
            if (status != STATUS_SUCCESS) { return status; }

            return STATUS_SUCCESS;
        }

        /// <summary>
        /// The rate string from getSamplingRate is appended verbatim to ":SAMP:RATE ", with no
        /// formatting or range check here.
        /// </summary>
        private int sendSampleRate(string rate)
        {
            string cmd = string.Empty;

            cmd = ":SAMP:RATE " + rate;
            return send(cmd);
        }

        private int sendCrestFactor(int crestFactor)
        {
            string cmd = string.Empty;

            cmd = ":CONF:CFAC " + crestFactor.ToString();
            return send(cmd);
        }
    }
}
