/*
 * Describes the WT1800E power meter series to the calibration library by filling in the series
 * name, the model strings and the lookup tables that the cWT1800 base class asks for through its
 * overridable methods. The base class supplies the current model through getDefinedModel. Each
 * override here turns that model, or a remote interface value, into an answer by indexing a
 * dictionary. For getElementCurrentType to succeed, the model must be a key in
 * ELEMENT_TYPE_CONVERTER, and the element number must lie inside the base class's element range.
 */
using System.Collections.Generic;

namespace CalibrationClassLibrary {
    /// <summary>
    /// The class holds no mutable state, so every instance set to the same model gives identical
    /// answers. Its tables are readonly per-instance dictionaries that are built again for each new
    /// object.
    /// </summary>
    public class cWT1800E : cWT1800 {
        internal const string SERIES_WT1800E = "WT1800E";

        /// <summary>
        /// Each model string encodes the element mix: the digit after 5A is the count of 5 A
        /// elements and the digit after 50A is the count of 50 A elements. In every model below,
        /// the two counts add up to the digit after WT180, so WT1803E-5A2-50A1 has three elements.
        /// These strings are the keys of ELEMENT_TYPE_CONVERTER, so the model reported by
        /// getDefinedModel must match one of them exactly.
        /// </summary>
        internal const string MODEL_WT1801E_01 = "WT1801E-5A0-50A1";
        internal const string MODEL_WT1801E_10 = "WT1801E-5A1-50A0";
        internal const string MODEL_WT1802E_02 = "WT1802E-5A0-50A2";
        internal const string MODEL_WT1802E_11 = "WT1802E-5A1-50A1";
        internal const string MODEL_WT1802E_20 = "WT1802E-5A2-50A0";
        internal const string MODEL_WT1803E_03 = "WT1803E-5A0-50A3";
        internal const string MODEL_WT1803E_12 = "WT1803E-5A1-50A2";
        internal const string MODEL_WT1803E_21 = "WT1803E-5A2-50A1";
        internal const string MODEL_WT1803E_30 = "WT1803E-5A3-50A0";
        internal const string MODEL_WT1804E_04 = "WT1804E-5A0-50A4";
        internal const string MODEL_WT1804E_13 = "WT1804E-5A1-50A3";
        internal const string MODEL_WT1804E_22 = "WT1804E-5A2-50A2";
        internal const string MODEL_WT1804E_31 = "WT1804E-5A3-50A1";
        internal const string MODEL_WT1804E_40 = "WT1804E-5A4-50A0";
        internal const string MODEL_WT1805E_05 = "WT1805E-5A0-50A5";
        internal const string MODEL_WT1805E_14 = "WT1805E-5A1-50A4";
        internal const string MODEL_WT1805E_23 = "WT1805E-5A2-50A3";
        internal const string MODEL_WT1805E_32 = "WT1805E-5A3-50A2";
        internal const string MODEL_WT1805E_41 = "WT1805E-5A4-50A1";
        internal const string MODEL_WT1805E_50 = "WT1805E-5A5-50A0";
        internal const string MODEL_WT1806E_06 = "WT1806E-5A0-50A6";
        internal const string MODEL_WT1806E_15 = "WT1806E-5A1-50A5";
        internal const string MODEL_WT1806E_24 = "WT1806E-5A2-50A4";
        internal const string MODEL_WT1806E_33 = "WT1806E-5A3-50A3";
        internal const string MODEL_WT1806E_42 = "WT1806E-5A4-50A2";
        internal const string MODEL_WT1806E_51 = "WT1806E-5A5-50A1";
        internal const string MODEL_WT1806E_60 = "WT1806E-5A6-50A0";

        /// <summary>
        /// Keyed by remote interface, with VXI11 using the Ethernet image. Looking up an interface
        /// that isn't listed here throws KeyNotFoundException from the dictionary indexer. The
        /// table is protected, so derived classes can read it.
        /// </summary>
        protected readonly Dictionary<cInstrument.eRemoteInterface, string> WT1800E_REMOTE_INTERFACE_IMAGE_FILE_NAME_TABLE = new Dictionary<cInstrument.eRemoteInterface, string>() {
            { cInstrument.eRemoteInterface.NONE, "WT1800_NONE.png" },
            { cInstrument.eRemoteInterface.USBTMC, "WT1800_USB.png" },
            { cInstrument.eRemoteInterface.GPIB, "WT1800_GPIB.png" },
            { cInstrument.eRemoteInterface.VXI11, "WT1800_ETHERNET.png" }

        };

        /// <summary>
        /// Every array has exactly seven entries. Index 0 is always _Blank, so element numbers 1 to
        /// 6 index their own slot directly, and slots past the model's element count are padded
        /// with _Blank. Within each array the 5 A elements come first and the 50 A elements follow,
        /// in the counts given by the model string.
        /// </summary>
        private readonly Dictionary<string, cWT1800.eElementType[]> ELEMENT_TYPE_CONVERTER
                             = new Dictionary<string, cWT1800.eElementType[]>() {
                { MODEL_WT1801E_01, new cWT1800.eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1801E_10, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1802E_02, new cWT1800.eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1802E_11, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1802E_20, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType._Blank, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1803E_03, new cWT1800.eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1803E_12, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1803E_21, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1803E_30, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1804E_04, new cWT1800.eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1804E_13, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1804E_22, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1804E_31, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1804E_40, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank, eElementType._Blank } },
                { MODEL_WT1805E_05, new cWT1800.eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
                { MODEL_WT1805E_14, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
                { MODEL_WT1805E_23, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
                { MODEL_WT1805E_32, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType._Blank } },
                { MODEL_WT1805E_41, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType._Blank } },
                { MODEL_WT1805E_50, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType._Blank } },
                { MODEL_WT1806E_06, new cWT1800.eElementType[] { eElementType._Blank, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
                { MODEL_WT1806E_15, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
                { MODEL_WT1806E_24, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
                { MODEL_WT1806E_33, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A, eElementType.__50_A } },
                { MODEL_WT1806E_42, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A, eElementType.__50_A } },
                { MODEL_WT1806E_51, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.__50_A } },
                { MODEL_WT1806E_60, new cWT1800.eElementType[] { eElementType._Blank, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A, eElementType.___5_A } }
            };

        /// <summary>
        /// No setup is needed here, because all the tables are created by field initialisers before
        /// this body runs.
        /// </summary>
        public cWT1800E() {

        }

        protected override string getDefinedSeries() {
            return SERIES_WT1800E;
        }

        /// <summary>
        /// Throws KeyNotFoundException for an interface that isn't one of the four table keys; it
        /// never falls back to a default image name.
        /// </summary>
        protected override string convertRemoteInterface2ImageFileName(cInstrument.eRemoteInterface i) {
            return this.WT1800E_REMOTE_INTERFACE_IMAGE_FILE_NAME_TABLE[i];
        }

        /// <summary>
        /// Example: with model WT1803E-5A2-50A1, element 2 returns ___5_A, element 3 returns
        /// __50_A, and element 5 returns _Blank from the padded slot.
        /// </summary>
        protected override cWT1800.eElementType getElementCurrentType(int element) {
            // Element numbers outside the base class bounds return _Blank before any table is
            // touched, so they never reach the array index or the model lookup.
            if (element < MIN_ELEMENT_NO || element > MAX_ELEMENT_NO) {
                return eElementType._Blank;
            }
            // If the model is missing from ELEMENT_TYPE_CONVERTER, the lookup below throws
            // KeyNotFoundException.
            string model = this.getDefinedModel();
            return ELEMENT_TYPE_CONVERTER[model][element];
        }
    }
}
