/*
 * Wraps one shared TMCTL library object so each instrument instance can open a remote session,
 * exchange text commands and close it again. Each instance keeps its own session id, and that id
 * gates I/O: open stores it, close clears it, and send, receive, clear, setTimeOut and
 * setDelimiter return NOT_OPENED while it is unset. Device search fills per-instance lists, which
 * the count and index getters read back afterwards. When a library call returns nonzero,
 * getLastError translates the library error into the class's own negative error codes, with
 * NO_ERROR as zero.
 */
using System;
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// Base for concrete instruments; derived classes reach the session through the internal
    /// members and may override close and send.
    /// </summary>
    public abstract class cInstrument
    {
        public enum eRemoteInterface
        {
            NONE = 0,
            USBTMC = 1,
            GPIB = 2,
            VXI11 = 3,
            RS232 = 4,
        };

        /// <summary>
        /// Static, so all instrument instances share one library object and are told apart only by
        /// their id values.
        /// </summary>
        private static TmctlAPINet.TMCTL mTmctl = new TmctlAPINet.TMCTL();

        private const Int32 NO_INSTRUMENT_ID = -1;

        private const Int32 NO_REMOTE_INTERFACE_WIRE = -1;

        private const Int32 TMCTL_NORMAL_RETURN_VALUE = 0;

        /// <summary>
        /// Session handle written by Initialize; NO_INSTRUMENT_ID (-1) means closed, and any value
        /// above it counts as open.
        /// </summary>
        private Int32 id = NO_INSTRUMENT_ID;

        private const Int32 MAX_USB_DEVICE_COUNT = 128;
        /// <summary>
        /// Filled by searchDevice and read back by getDeviceCount and getDevice; the capacity of
        /// 128 is also passed to the library as the list limit.
        /// </summary>
        private TmctlAPINet.DEVICELIST[] deviceList = new TmctlAPINet.DEVICELIST[MAX_USB_DEVICE_COUNT];
        private Int32 deviceCount = 0;

        private const Int32 MAX_USB_SERIAL_NUMBER_LENGTH = 256;

        private TmctlAPINet.DEVICELISTEx[] deviceListEx = new TmctlAPINet.DEVICELISTEx[MAX_USB_DEVICE_COUNT];
        private Int32 deviceCountEx = 0;

        private const Int32 MAX_USBTMC_RECEIVED_DATA_LENGTH = 1024;

        /// <summary>
        /// Internal results are zero for success and negative otherwise, so callers can compare
        /// against NO_ERROR.
        /// </summary>
        internal const Int32 NO_ERROR = 0;
        internal const Int32 NOT_OPENED = -2;
        internal const Int32 CANT_OPEN = -4;
        internal const Int32 ALREADY_OPENED = -6;
        internal const Int32 NOT_FOUND = -8;
        internal const Int32 NOT_ENOUGH = -10;
        internal const Int32 COMMUNICATION_ERROR = -12;
        internal const Int32 TIMEOUT_ERROR = -13;
        internal const Int32 NOT_SUPPORTED = -14;
        internal const Int32 INTERNAL_ERROR = -15;
        internal const Int32 TMCTL_ERROR = -16;

        internal enum eDelimiter
        {
            CRLF = 0,
            CR = 1,
            LF = 2,
            NONE = 3
        };

        /// <summary>
        /// Maps library error values to internal codes, and several values fold together: 256, 512
        /// and 1024 all become COMMUNICATION_ERROR. A value absent from the table makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Int32, Int32> ERROR_CODE_CONVERTER = new Dictionary<Int32, Int32> {
            { 0, NO_ERROR },
            { 1, TIMEOUT_ERROR },
            { 2, NOT_FOUND },
            { 4, CANT_OPEN },
            { 8, NOT_OPENED },
            { 16, ALREADY_OPENED },
            { 32, NOT_SUPPORTED },
            { 64, INTERNAL_ERROR },
            { 256, COMMUNICATION_ERROR },
            { 512, COMMUNICATION_ERROR },
            { 1024, COMMUNICATION_ERROR },
            { 4096, TMCTL_ERROR },
            { 8192, INTERNAL_ERROR },
            { 16384, NOT_SUPPORTED },
            { 32768, NOT_ENOUGH },
            { 65536, TMCTL_ERROR },
        };

        /// <summary>
        /// Wire numbers handed to Initialize and the search calls; NONE maps to -1, and open
        /// rejects NONE before any lookup.
        /// </summary>
        private readonly Dictionary<eRemoteInterface, Int32> REMOTE_INTERFACE_2_WIRE_TABLE = new Dictionary<eRemoteInterface, Int32> {
            { eRemoteInterface.NONE, NO_REMOTE_INTERFACE_WIRE },
            { eRemoteInterface.USBTMC, 7 },
            { eRemoteInterface.GPIB, 1 },
            { eRemoteInterface.VXI11, 8 },
            { eRemoteInterface.RS232, 2 },
        };
        /// <summary>
        /// Each delimiter maps to its own enum value, so CRLF is sent as 0, CR as 1, LF as 2 and
        /// NONE as 3.
        /// </summary>
        private readonly Dictionary<eDelimiter, Int32> TERMINATOR_CONVERTER = new Dictionary<eDelimiter, Int32> {
            { eDelimiter.CRLF, (Int32)eDelimiter.CRLF },
            { eDelimiter.CR, (Int32)eDelimiter.CR },
            { eDelimiter.LF, (Int32)eDelimiter.LF },
            { eDelimiter.NONE, (Int32)eDelimiter.NONE },
        };

        protected cInstrument()
        {
        }
        public Boolean isOpened()
        {
            return id > NO_INSTRUMENT_ID;
        }
        internal Int32 open(eRemoteInterface remoteInterface, String parameter)
        {
            Int32 r = 0;

            // The open check runs before the NONE check, so an already open instance reports
            // ALREADY_OPENED even when NONE is passed.
            if (isOpened())
            {
                return ALREADY_OPENED;
            }
            if (eRemoteInterface.NONE == remoteInterface)
            {
                return CANT_OPEN;
            }

            // Initialize writes the new handle into id through the ref argument; only a zero
            // return counts as success.
            r = mTmctl.Initialize(REMOTE_INTERFACE_2_WIRE_TABLE[remoteInterface], parameter, ref id);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            return NO_ERROR;
        }
        public virtual Int32 close()
        {
            Int32 r = 0;

            if (!isOpened())
            {
                return NOT_OPENED;
            }

            // id is reset only after Finish succeeds; on failure the instance still reports itself
            // open and close can be called again.
            r = mTmctl.Finish(id);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            id = NO_INSTRUMENT_ID;
            return NO_ERROR;
        }

        internal Int32 searchDevice(eRemoteInterface remoteInterface, String option)
        {
            Int32 r = 0;

            // Needs no open session; the results overwrite deviceList and deviceCount from any
            // earlier search.
            r = mTmctl.SearchDevices(REMOTE_INTERFACE_2_WIRE_TABLE[remoteInterface], deviceList, MAX_USB_DEVICE_COUNT, ref deviceCount, option);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            return NO_ERROR;
        }
        internal Int32 getDeviceCount()
        {
            return deviceCount;
        }
        /// <summary>
        /// Valid indexes run from 0 to getDeviceCount() - 1 after a successful search; the index is
        /// not checked against the count here.
        /// </summary>
        internal String getDevice(Int32 index)
        {
            return deviceList[index].adr;
        }

        /// <summary>
        /// Extended search with its own list and count, so it leaves the results of searchDevice
        /// untouched.
        /// </summary>
        internal Int32 searchDeviceEx(eRemoteInterface remoteInterface, String option)
        {
            Int32 r = 0;

            r = mTmctl.SearchDevicesEx(REMOTE_INTERFACE_2_WIRE_TABLE[remoteInterface], deviceListEx, MAX_USB_DEVICE_COUNT, ref deviceCountEx, option);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            return NO_ERROR;
        }
        internal Int32 getDeviceCountEx()
        {
            return deviceCountEx;
        }
        internal String getDeviceExAddress(Int32 index)
        {
            return deviceListEx[index].adr;
        }
        internal UInt16 getDeviceExVendorId(Int32 index)
        {
            return deviceListEx[index].vendorID;
        }
        internal UInt16 getDeviceExProductId(Int32 index)
        {
            return deviceListEx[index].productID;
        }

        internal String convertParameter2SerialNumber(String parameter)
        {
            Int32 r = 0;
            String s = String.Empty;
            System.Text.StringBuilder b = new System.Text.StringBuilder(MAX_USB_SERIAL_NUMBER_LENGTH);

            // On a library failure this yields String.Empty rather than an error code, so an empty
            // result is the only sign of failure.
            r = mTmctl.EncodeSerialNumber(b, MAX_USB_SERIAL_NUMBER_LENGTH, parameter);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return String.Empty;
            }
            s = b.ToString();
            b.Clear();
            return s;
        }

        internal String convertSerialNumber2Parameter(String serialNumber)
        {
            Int32 r = 0;
            String s = String.Empty;
            System.Text.StringBuilder b = new System.Text.StringBuilder(MAX_USB_SERIAL_NUMBER_LENGTH);

            r = mTmctl.DecodeSerialNumber(b, MAX_USB_SERIAL_NUMBER_LENGTH, serialNumber);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return String.Empty;
            }
            s = b.ToString();
            b.Clear();
            return s;
        }

        internal Int32 setTimeOut(Int32 pointOneSec)
        {
            Int32 r = 0;

            if (!isOpened())
            {
                return NOT_OPENED;
            }

            r = mTmctl.SetTimeout(id, pointOneSec);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            return NO_ERROR;
        }
        internal Int32 setDelimiter(eDelimiter delimiter, Boolean eoi)
        {
            Int32 r = 0;

            if (!isOpened())
            {
                return NOT_OPENED;
            }

            // The eoi flag goes to the library as 1 for true and 0 for false.
            r = mTmctl.SetTerm(id, TERMINATOR_CONVERTER[delimiter], Convert.ToInt32(eoi));
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            return NO_ERROR;
        }
        internal Int32 clear()
        {
            Int32 r = 0;

            if (!isOpened())
            {
                return NOT_OPENED;
            }

            r = mTmctl.DeviceClear(id);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            return NO_ERROR;
        }
        internal virtual Int32 send(String message)
        {
            Int32 r = 0;

            if (!isOpened())
            {
                return NOT_OPENED;
            }

            r = mTmctl.Send(id, message);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            return NO_ERROR;
        }
        internal Int32 receive(ref String message, ref Int32 receivedMessageSize)
        {
            Int32 r = 0;

            if (!isOpened())
            {
                return NOT_OPENED;
            }

            // The reply is read into a 1024-character buffer in a single call.
            System.Text.StringBuilder b = new System.Text.StringBuilder(MAX_USBTMC_RECEIVED_DATA_LENGTH);
            r = mTmctl.Receive(id, b, b.Capacity, ref receivedMessageSize);
            if (TMCTL_NORMAL_RETURN_VALUE != r)
            {
                return getLastError();
            }
            // Trailing NUL characters are trimmed, and receivedMessageSize is overwritten with the
            // trimmed length. A buffer holding "1.23" followed by two NULs returns "1.23" with
            // size 4, whatever count the library reported.
            message = b.ToString().TrimEnd('\0');
            receivedMessageSize = message.Length;
            return NO_ERROR;
        }
        private Int32 getLastError()
        {
            // Reads the last error for this instance's id and converts it through
            // ERROR_CODE_CONVERTER.
            return ERROR_CODE_CONVERTER[mTmctl.GetLastError(id)];
        }
    }
}
