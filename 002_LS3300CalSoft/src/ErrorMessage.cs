/*
 * Turns the numeric result codes of device and communication calls into localized messages, either
 * as text or in an error dialog. Show puts a fixed title prefix before the message, while
 * GetErrorString returns the bare message and never throws.
 */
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
        /// effect at that moment fixes every message; the -50 entry joins two resources into one
        /// message.
        /// </summary>
        static readonly Dictionary<int, string> table = new Dictionary<int, string>(){
            {0,LS3300CalSoft.Properties.Resources.ErrorMessageOfNoError},
            {-2,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotOpend},
            {-4,LS3300CalSoft.Properties.Resources.ErrorMessageOfCantOpen},
            {-6,LS3300CalSoft.Properties.Resources.ErrorMessageOfAlredyOpend},
            {-8,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotFound},
            {-10,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotEnough},
            {-12,LS3300CalSoft.Properties.Resources.ErrorMessageOfComunicationError},
            {-13,LS3300CalSoft.Properties.Resources.ErrorMessageOfTimeout},
            {-14,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotSupported},
            {-15,LS3300CalSoft.Properties.Resources.ErrorMessageOfInternalError},
            {-16,LS3300CalSoft.Properties.Resources.ErrorMessageOfTmctlError},
            {-17,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotRegex},
            {-35,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotMatchedInstrument},
            {-36,LS3300CalSoft.Properties.Resources.ErrorMessageOfNotMatchedOption},
            {-50,LS3300CalSoft.Properties.Resources.ErrorMessageOfFileError+LS3300CalSoft.Properties.Resources.ResultMessageOfReadErrorLog},
            {-19,LS3300CalSoft.Properties.Resources.ErrorMessageOfAbortProcessing},
            {-1063,LS3300CalSoft.Properties.Resources.ErrorMessageOfVoltageTripped},
            {-1064,LS3300CalSoft.Properties.Resources.ErrorMessageOfCurrentTripped},
            {-1155,LS3300CalSoft.Properties.Resources.ErrorMessageOfStructureError},
            {-603,LS3300CalSoft.Properties.Resources.ErrorMessageOfCommandError},
        };
    }
}
