/*
 * Models an instrument the package does not otherwise support and reports it as series "Unknown".
 * The constructor marks it unsupported and lets the connected serial number be set. The remote
 * interface picks an image file, and send pauses after non-query RS232 commands.
 */
using System;
using System.Threading;
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// cUnknownクラスはＡＤＣパッケージがサポートしていない機種は「Unknown」として扱います。
    /// パッケージ自身が定義する機種オブジェクトで、設置者の自作機種にはこのクラスを継承してください。
    /// </summary>
    public class cUnknown : cTargetInstrument
    {
        internal const string SERIES_UNKNOWN = "Unknown";
        private const int RS232_SENDING_COMMAND_RATE_MILLI_SECOND = 200;

        /// <summary>
        /// An interface missing from this table makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<cInstrument.eRemoteInterface, string> SINGLE_PHASE_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE = new Dictionary<cInstrument.eRemoteInterface, string>
            {
                {eRemoteInterface.NONE, "Unknown_NONE.png" },
                {eRemoteInterface.USBTMC, "Unknown_USB.png"},
                {eRemoteInterface.GPIB, "Unknown_GPIB.png"},
                {eRemoteInterface.VXI11, "Unknown_ETHERNET.png"},
                {eRemoteInterface.RS232, "Unknown_RS232.png"}
            };


        public cUnknown()
        {
            setSupported(false);
            setSettableConnectedSerialNumber(true);
        }

        protected override string convertRemoteInterface2ImageFileName(eRemoteInterface i)
        {
            return SINGLE_PHASE_REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE[i];
        }

        /// <summary>
        /// Virtual so a derived model can report its own series.
        /// </summary>
        protected virtual string getDefinedSeries()
        {
            return SERIES_UNKNOWN;
        }

        internal override int send(string message)
        {
            int status;

            // A nonzero status from the base send is returned at once, with no pause.
            status = base.send(message);
            if (status != 0)
            {
                return status;
            }

            if (getRemoteInterface() != eRemoteInterface.RS232)
            {
                return 0;
            }

            // Any message containing '?' counts as a query and returns without waiting.
            if (message.IndexOf("?") >= 0)
            {
                return 0;
            }

            Thread.Sleep(RS232_SENDING_COMMAND_RATE_MILLI_SECOND);

            return 0;
        }
    }
}
