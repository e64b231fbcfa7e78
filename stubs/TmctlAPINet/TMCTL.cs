/*
 * Stand-in for the instrument vendor's communication library (TmctlAPINet.TMCTL). Skeleton only.
 */
using System.Text;

namespace TmctlAPINet
{
    public struct DEVICELIST
    {
        public string adr;
    }

    public struct DEVICELISTEx
    {
        public string adr;
        public ushort vendorID;
        public ushort productID;
    }

    public class TMCTL
    {
        public int Initialize(int wire, string adr, ref int id) { return 1; }
        public int Finish(int id) { return 0; }
        public int SearchDevices(int wire, DEVICELIST[] list, int max, ref int count, string option) { count = 0; return 0; }
        public int SearchDevicesEx(int wire, DEVICELISTEx[] list, int max, ref int count, string option) { count = 0; return 0; }
        public int EncodeSerialNumber(StringBuilder buf, int len, string serial) { buf.Append(serial); return 0; }
        public int DecodeSerialNumber(StringBuilder buf, int len, string serial) { buf.Append(serial); return 0; }
        public int SetTimeout(int id, int tenths) { return 0; }
        public int SetTerm(int id, int term, int eoi) { return 0; }
        public int DeviceClear(int id) { return 0; }
        public int Send(int id, string msg) { return 0; }
        public int Receive(int id, StringBuilder buf, int max, ref int received) { return 1; }
        public int GetLastError(int id) { return 2; }
    }
}
