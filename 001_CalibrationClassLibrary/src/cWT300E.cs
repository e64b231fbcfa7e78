/*
 * Describes the WT300E power meter series by answering the cWT300 base class's model queries from
 * small per-model tables. Each override reads the current model through getDefinedModel. It then
 * either looks the model up in a dictionary or compares it with the four model constants, so the
 * model must be set before any of these methods run.
 */
using System.Collections.Generic;

namespace CalibrationClassLibrary {
    public class cWT300E : cWT300 {
        internal const string SERIES_WT300E = "WT300E";

        internal const string MODEL_WT310E = "WT310E";
        internal const string MODEL_WT310EH = "WT310EH";
        internal const string MODEL_WT332E = "WT332E";
        internal const string MODEL_WT333E = "WT333E";

        /// <summary>
        /// Together with the next three tables, this records for each model whether element 1, 2
        /// and 3 and the sigma sum exist. WT332E has elements 1 and 3 but not 2, while WT333E has
        /// all three. A model missing from a table throws KeyNotFoundException when it is looked
        /// up.
        /// </summary>
        private readonly Dictionary<string,bool> MODEL_2_UNIT1_DEFINED_TABLE = new Dictionary<string, bool>() {
            { MODEL_WT310E, true },
            { MODEL_WT310EH, true },
            { MODEL_WT332E, true },
            { MODEL_WT333E, true },
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT2_DEFINED_TABLE = new Dictionary<string, bool>() {
            { MODEL_WT310E, false },
            { MODEL_WT310EH, false },
            { MODEL_WT332E, false },
            { MODEL_WT333E, true },
        };

        private readonly Dictionary<string, bool> MODEL_2_UNIT3_DEFINED_TABLE = new Dictionary<string, bool>() {
            { MODEL_WT310E, false },
            { MODEL_WT310EH, false },
            { MODEL_WT332E, true },
            { MODEL_WT333E, true },
        };

        private readonly Dictionary<string, bool> MODEL_2_SIGMA_DEFINED_TABLE = new Dictionary<string, bool>() {
            { MODEL_WT310E, false },
            { MODEL_WT310EH, false },
            { MODEL_WT332E, true },
            { MODEL_WT333E, true },
        };

        public cWT300E() {

        }

        protected override string getDefinedSeries() {
            return SERIES_WT300E;
        }

        /// <summary>
        /// WT310E and WT310EH share one base class image table, and WT332E and WT333E share
        /// another. Any other model yields an empty string instead of an exception.
        /// </summary>
        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i) {
            if (this.getDefinedModel() == MODEL_WT310E || this.getDefinedModel()==MODEL_WT310EH) {
                return WT310_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            } else if(this.getDefinedModel()==MODEL_WT332E || this.getDefinedModel() == MODEL_WT333E) {
                return WT333_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
            }
            return string.Empty;
        }

        /// <summary>
        /// Element numbers other than 1, 2 or 3 return false without touching the tables, so only
        /// those three can throw for an unknown model. Example: for WT332E, element 2 gives false
        /// and element 3 gives true.
        /// </summary>
        internal override bool isDefinedElement(int element) {
            bool result = false;
            string model = this.getDefinedModel();
            if (element == 1) {
                result = MODEL_2_UNIT1_DEFINED_TABLE[model];
            } else if (element == 2) {
                result = MODEL_2_UNIT2_DEFINED_TABLE[model];
            } else if (element == 3) {
                result = MODEL_2_UNIT3_DEFINED_TABLE[model];
            }
            return result;
        }

        internal override bool isDefinedElementSigma() {
            string model = this.getDefinedModel();
            return MODEL_2_SIGMA_DEFINED_TABLE[model];
        }

        /// <summary>
        /// Returns true as soon as range is within isAllowableError tolerance of any enabled range
        /// for the model. WT310E, WT310EH and the WT332E/WT333E pair each use their own enabled
        /// range list. An unrecognised model falls through to false.
        /// </summary>
        internal override bool isDefinedCurrentRange(string element, double range) {
            if (this.getDefinedModel() == MODEL_WT310E) {
                foreach (cWT300.eCurrentRange i in enabledCurrentRangeForWT310) {
                    if (this.isAllowableError(range, CURRENT_RANGE_CONVERTER[i])) {
                        return true;
                    }
                }
            } else if (this.getDefinedModel() == MODEL_WT310EH) {
                foreach (cWT300.eCurrentRange i in enabledCurrentRangeForWT310HC) {
                    if (this.isAllowableError(range, CURRENT_RANGE_CONVERTER[i])) {
                        return true;
                    }
                }
            } else if (this.getDefinedModel() == MODEL_WT332E || this.getDefinedModel()==MODEL_WT333E) {
                foreach (cWT300.eCurrentRange i in enabledCurrentRangeForWT333) {
                    if (this.isAllowableError(range, CURRENT_RANGE_CONVERTER[i])) {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only WT310EH switches to the high-current level check; every other model uses the base
        /// class rule.
        /// </summary>
        internal override bool isMaximumAllowableCurrentLevel(string element, double range, double level) {
            if (this.getDefinedModel() == MODEL_WT310EH) {
                return this.isMaximumAllowableHighCurrentLevel(range, level);
            } else {
                return base.isMaximumAllowableCurrentLevel(element, range, level);
            }
        }
    }
}
