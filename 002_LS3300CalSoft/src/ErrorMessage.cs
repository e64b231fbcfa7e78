/*
 * Turns the numeric result codes of device and communication calls into localized messages, either
 * as text or in an error dialog. Show puts a fixed title prefix before the message, while
 * GetErrorString returns the bare message and never throws.
 */
using CalibrationClassLibrary;
using System.Collections.Generic;
using System.Windows;

namespace LS3300CalSoft
{
    public class ErrorMessage
    {
        /// <summary>
        /// Shows the message in an OK-only error box and returns the button result as an int. Only
        /// codes in the table may be passed, because the dictionary indexer throws
        /// KeyNotFoundException for any other code.
        /// </summary>
        public static int Show(int code)
        {
            return (int)MessageBox.Show(LS3300CalSoft.Properties.Resources.ErrorMessageOfTitle + table[code], "", MessageBoxButton.OK, MessageBoxImage.Error);
        }
        public static string GetErrorString(int code)
        {
            string text = "";
            // TryGetValue leaves text null when the code is missing, so that case falls through to
            // the explicit empty string.
            if (table.TryGetValue(code, out text))
            {
                return text;
            }
            return "";
        }
        /// <summary>
        /// The resource strings are read once, when the class is first used, so the language in
        /// effect at that moment fixes every message; the PATTERN_FILE_ERROR entry joins two
        /// resources into one message.
        /// </summary>
        static readonly Dictionary<int, string> table = new Dictionary<int, string>(){
            {cLibraryManager.NO_ERROR,LS3300CalSoft.Properties.Resources.ErrorMessageOfNoError},
            {cLibraryManager.NOT_OPENED,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotOpend},
            {cLibraryManager.CANT_OPEN,LS3300CalSoft.Properties.Resources.ErrorMessageOfCantOpen},
            {cLibraryManager.ALREADY_OPENED,LS3300CalSoft.Properties.Resources.ErrorMessageOfAlredyOpend},
            {cLibraryManager.NOT_FOUND,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotFound},
            {cLibraryManager.NOT_ENOUGH,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotEnough},
            {cLibraryManager.COMMUNICATION_ERROR,LS3300CalSoft.Properties.Resources.ErrorMessageOfComunicationError},
            {cLibraryManager.TIMEOUT_ERROR,LS3300CalSoft.Properties.Resources.ErrorMessageOfTimeout},
            {cLibraryManager.NOT_SUPPORTED,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotSupported},
            {cLibraryManager.INTERNAL_ERROR,LS3300CalSoft.Properties.Resources.ErrorMessageOfInternalError},
            {cLibraryManager.TMCTL_ERROR,LS3300CalSoft.Properties.Resources.ErrorMessageOfTmctlError},
            {cLibraryManager.NOT_REGEX,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotRegex},
            {cLibraryManager.NOT_MATCHED_INSTRUMENT,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotMatchedInstrument},
            {cLibraryManager.NOT_MATCHED_OPTION,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotMatchedOption},
            {cLibraryManager.PATTERN_FILE_ERROR,LS3300CalSoft.Properties.Resources.ErrorMessageOfFileError+LS3300CalSoft.Properties.Resources.ResultMessageOfReadErrorLog},
            {cLibraryManager.ABORT_PROCESSING,LS3300CalSoft.Properties.Resources.ErrorMessageOfAbortProcessing},
            {cLibraryManager.VOLTAGE_TRIPPED,LS3300CalSoft.Properties.Resources.ErrorMessageOfVoltageTripped},
            {cLibraryManager.CURRENT_TRIPPED,LS3300CalSoft.Properties.Resources.ErrorMessageOfCurrentTripped},
            {cLibraryManager.NOT_CORRECTED_CONFIG,LS3300CalSoft.Properties.Resources.ErrorMessageOfStructureError},
            {cLibraryManager.COMMAND_ERROR,LS3300CalSoft.Properties.Resources.ErrorMessageOfCommandError},
        };
    }
}
