/*
 * STAND-IN for the instrument vendor's communication library (TmctlAPINet.TMCTL), which can't be had
 * here; on an installed Windows PC the real library takes its place. It keeps only the members that the
 * calibration library calls and answers as a small simulated bench described by a plain text file: the
 * file named by the environment variable TMCTL_BENCH, else bench.txt beside this assembly.
 *
 *   # comment
 *   device <USBTMC|GPIB|VXI11|RS232> <address> [vid <hex>] [pid <number>] [gain <factor>]
 *   <header-or-query> <value>        preset reply of the device above, e.g. "*IDN? ..." or ":INP:VOLT:RANG 300V"
 *
 * A device remembers what it is told ("<HEADER> <value>") and answers "<HEADER>?" from that memory. The
 * measurement queries answer what the references whose output is on generate, as the selected item.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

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
        private const int TIMEOUT = 1;
        private const int NOT_FOUND = 2;
        private const int NOT_OPENED = 8;

        private static readonly Dictionary<string, int> WIRE = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "USBTMC", 7 }, { "GPIB", 1 }, { "VXI11", 8 }, { "RS232", 2 },
        };

        private static readonly object bench = new object();
        private static List<Device> devices;
        private static readonly Dictionary<int, Device> opened = new Dictionary<int, Device>();
        private static readonly Dictionary<int, int> lastError = new Dictionary<int, int>();
        private static int lastId = 0;

        private sealed class Device
        {
            internal int Wire;
            internal string Address;
            internal ushort VendorId;
            internal ushort ProductId;
            internal double Gain = 1.0;
            internal string Selected = string.Empty;
            internal string Reply;
            internal readonly Dictionary<string, string> Memory = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            internal string Recall(string header)
            {
                return Memory.TryGetValue(header, out string value) ? value : null;
            }
        }

        public TMCTL()
        {
            lock (bench)
            {
                if (devices == null)
                {
                    string path = Environment.GetEnvironmentVariable("TMCTL_BENCH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(AppContext.BaseDirectory, "bench.txt");
                    }
                    devices = File.Exists(path) ? load(File.ReadAllLines(path)) : new List<Device>();
                }
            }
        }

        private static List<Device> load(string[] lines)
        {
            List<Device> list = new List<Device>();
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] word = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (word[0] == "device")
                {
                    Device d = new Device { Wire = WIRE[word[1]], Address = word[2] };
                    for (int i = 3; i + 1 < word.Length; i += 2)
                    {
                        switch (word[i])
                        {
                            case "vid": d.VendorId = Convert.ToUInt16(word[i + 1], 16); break;
                            case "pid": d.ProductId = ushort.Parse(word[i + 1], CultureInfo.InvariantCulture); break;
                            case "gain": d.Gain = double.Parse(word[i + 1], CultureInfo.InvariantCulture); break;
                        }
                    }
                    list.Add(d);
                }
                else if (list.Count > 0)
                {
                    store(list[list.Count - 1], line);
                }
            }
            return list;
        }

        private static void store(Device d, string command)
        {
            int space = command.IndexOf(' ');
            if (space < 0)
            {
                return;
            }
            string header = command.Substring(0, space).TrimEnd('?');
            string value = command.Substring(space + 1).Trim();
            d.Memory[header] = value;

            Match item = Regex.Match(header, @"^:MEAS:NORM:ITEM:(\w+):(ELEM\d+|SIGM)$", RegexOptions.IgnoreCase);
            if (header.StartsWith(":NUM:NORM:ITEM", StringComparison.OrdinalIgnoreCase))
            {
                d.Selected = value.Split(',')[0].Trim();
            }
            else if (item.Success && (value == "1" || value.Equals("ON", StringComparison.OrdinalIgnoreCase)))
            {
                d.Selected = item.Groups[1].Value;
            }
        }

        private int fail(int id, int error)
        {
            lastError[id] = error;
            return 1;
        }

        private Device find(int id)
        {
            return opened.TryGetValue(id, out Device d) ? d : null;
        }

        public int Initialize(int wire, string adr, ref int id)
        {
            lock (bench)
            {
                string address = wire == WIRE["RS232"] ? adr.Split(',')[0] : adr;
                Device d = devices.FirstOrDefault(x => x.Wire == wire && x.Address == address);
                if (d == null)
                {
                    return fail(id, NOT_FOUND);
                }
                id = ++lastId;
                opened[id] = d;
                lastError[id] = 0;
                return 0;
            }
        }

        public int Finish(int id)
        {
            lock (bench)
            {
                return opened.Remove(id) ? 0 : fail(id, NOT_OPENED);
            }
        }

        public int SearchDevices(int wire, DEVICELIST[] list, int max, ref int count, string option)
        {
            DEVICELISTEx[] found = new DEVICELISTEx[max];
            SearchDevicesEx(wire, found, max, ref count, option);
            for (int i = 0; i < count; i++)
            {
                list[i].adr = found[i].adr;
            }
            return 0;
        }

        public int SearchDevicesEx(int wire, DEVICELISTEx[] list, int max, ref int count, string option)
        {
            lock (bench)
            {
                Device[] found = devices.Where(x => x.Wire == wire).Take(max).ToArray();
                for (int i = 0; i < found.Length; i++)
                {
                    list[i].adr = found[i].Address;
                    list[i].vendorID = found[i].VendorId;
                    list[i].productID = found[i].ProductId;
                }
                count = found.Length;
                return 0;
            }
        }

        public int EncodeSerialNumber(StringBuilder buf, int len, string serial)
        {
            // This stub copies the serial unchanged and ignores len, whereas the real library
            // converts a USB serial number into the encoded form used as a USBTMC address.
            buf.Clear().Append(serial);
            return 0;
        }

        public int DecodeSerialNumber(StringBuilder buf, int len, string serial)
        {
            // This stub also copies the serial unchanged, whereas the real library turns an
            // encoded serial back into the plain serial number.
            buf.Clear().Append(serial);
            return 0;
        }

        public int SetTimeout(int id, int tenths)
        {
            lock (bench)
            {
                // The timeout in tenths is ignored in this stub, which only checks that the id is
                // open, unlike the real library, which applies the timeout to later transfers on
                // that device.
                return find(id) == null ? fail(id, NOT_OPENED) : 0;
            }
        }

        public int SetTerm(int id, int term, int eoi)
        {
            lock (bench)
            {
                // This stub ignores term and eoi and only checks that the id is open, whereas the
                // real library sets the message terminator used by later sends and receives.
                return find(id) == null ? fail(id, NOT_OPENED) : 0;
            }
        }

        public int DeviceClear(int id)
        {
            lock (bench)
            {
                Device d = find(id);
                if (d == null)
                {
                    return fail(id, NOT_OPENED);
                }
                d.Reply = null;
                return 0;
            }
        }

        public int Send(int id, string msg)
        {
            lock (bench)
            {
                Device d = find(id);
                if (d == null)
                {
                    return fail(id, NOT_OPENED);
                }
                string command = msg.Trim();
                if (!command.EndsWith("?"))
                {
                    store(d, command);
                    return 0;
                }
                string header = command.TrimEnd('?');
                string value = header.Equals(":NUM:NORM:VAL", StringComparison.OrdinalIgnoreCase) || header.Equals(":MEAS:NORM:VAL", StringComparison.OrdinalIgnoreCase)
                    ? measure(d).ToString("0.0000E+00", CultureInfo.InvariantCulture)
                    : d.Recall(header);
                string head = d.Recall(":COMM:HEAD");
                bool withHeader = header.StartsWith(":") && (head == "1" || "ON".Equals(head, StringComparison.OrdinalIgnoreCase));
                d.Reply = value == null ? null : withHeader ? header + " " + value : value;
                return 0;
            }
        }

        public int Receive(int id, StringBuilder buf, int max, ref int received)
        {
            lock (bench)
            {
                Device d = find(id);
                if (d == null)
                {
                    return fail(id, NOT_OPENED);
                }
                if (d.Reply == null)
                {
                    // With no pending reply, this stub fails at once with its timeout code,
                    // whereas the real library waits for the device to answer until the set
                    // timeout passes.
                    return fail(id, TIMEOUT);
                }
                string reply = d.Reply.Length > max ? d.Reply.Substring(0, max) : d.Reply;
                buf.Clear().Append(reply);
                received = reply.Length;
                d.Reply = null;
                return 0;
            }
        }

        public int GetLastError(int id)
        {
            lock (bench)
            {
                return lastError.TryGetValue(id, out int error) ? error : 0;
            }
        }

        /// <summary>What the target measures of the references whose output is on: its selected item, times its gain.</summary>
        private static double measure(Device target)
        {
            double voltage = 0.0, current = 0.0, pf = 1.0;
            foreach (Device d in devices.Where(x => x.Recall(":OUTP:STAT") == "1"))
            {
                string function = d.Recall(":SOUR:FUNC") ?? string.Empty;
                string auto = d.Recall(":SOUR:SLEV:AUTO");
                voltage = level(d.Recall(":SOUR:VOLT:LEV:VAL") ?? (function.StartsWith("VOLT", StringComparison.OrdinalIgnoreCase) ? auto : null), voltage);
                current = level(d.Recall(":SOUR:CURR:LEV:VAL") ?? (function.StartsWith("CURR", StringComparison.OrdinalIgnoreCase) ? auto : null), current);
                pf = level(d.Recall(":SOUR:PFAC:VAL"), pf);
            }
            double value;
            switch (target.Selected.ToUpperInvariant())
            {
                case "U": case "URMS": case "UMN": case "UDC": case "V": value = voltage; break;
                case "I": case "IRMS": case "IMN": case "IDC": case "A": value = current; break;
                case "P": case "W": value = voltage * current * pf; break;
                case "S": case "VA": value = voltage * current; break;
                case "Q": case "VAR": value = voltage * current * Math.Sin(Math.Acos(pf)); break;
                case "PHI": case "DEGR": value = Math.Acos(pf) * 180.0 / Math.PI; break;
                default: value = 0.0; break;
            }
            return value * target.Gain;
        }

        /// <summary>A level as the library sends it, such as "100V", "500mA" or "0.0"; keeps the old value when there is none.</summary>
        private static double level(string text, double otherwise)
        {
            Match m = text == null ? Match.Empty : Regex.Match(text, @"^\s*([-+]?[0-9]*\.?[0-9]+(?:[eE][-+]?[0-9]+)?)\s*([munkM]?)");
            if (!m.Success)
            {
                return otherwise;
            }
            double value = double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
            switch (m.Groups[2].Value)
            {
                case "M": return value * 1e6;
                case "k": return value * 1e3;
                case "m": return value * 1e-3;
                case "u": return value * 1e-6;
                case "n": return value * 1e-9;
                default: return value;
            }
        }
    }
}
