using System;
using System.IO;
using CalibrationClassLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalibrationClassLibrary.Tests
{
    /// <summary>
    /// A fresh HOME with a Documents folder, so that cLibraryManager makes its Calibrate folders there, the
    /// stand-in pointed at Data/bench.txt, and helpers that lay pattern files from Data/ under Calibrate/Master.
    /// </summary>
    internal sealed class Bench
    {
        internal static readonly string DataDirectory = Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>Every bench of a run lies under one folder, emptied when the run starts.</summary>
        private static readonly string Root = Path.Combine(Path.GetTempPath(), "calbench");

        internal readonly string Home = Path.Combine(Root, Guid.NewGuid().ToString("N"));
        internal readonly cLibraryManager Manager;

        static Bench()
        {
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }

        internal Bench()
        {
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
            Environment.SetEnvironmentVariable("TMCTL_BENCH", Path.Combine(DataDirectory, "bench.txt"));
            Manager = new cLibraryManager();
        }

        internal string Calibrate(string sub) => Path.Combine(Home, "Documents", "Calibrate", sub);

        /// <summary>Lays Data/&lt;file&gt; as Master/&lt;name&gt;/&lt;name&gt;.csv, changed by edit, and returns its path.</summary>
        internal string AddPattern(string file, string name = null, Func<string, string> edit = null)
        {
            name ??= Path.GetFileNameWithoutExtension(file);
            string folder = Path.Combine(Calibrate("Master"), name);
            Directory.CreateDirectory(folder);
            string text = File.ReadAllText(Path.Combine(DataDirectory, file));
            string path = Path.Combine(folder, name + ".csv");
            File.WriteAllText(path, edit == null ? text : edit(text));
            string backupList = Path.Combine(DataDirectory, Path.GetFileNameWithoutExtension(file) + "_Backup.txt");
            if (File.Exists(backupList))
            {
                File.Copy(backupList, Path.Combine(folder, name + "_Backup.txt"));
            }
            return path;
        }

        /// <summary>Lays the pattern and selects it as PatternSelectorViewModel does.</summary>
        internal void Select(string file, Func<string, string> edit = null)
        {
            AddPattern(file, null, edit);
            cPatternManager patterns = Manager.getPatternManager();
            patterns.makePatternFileList();
            Assert.Equal(cLibraryManager.NO_ERROR, patterns.analyzePatternFile(file));
        }

        /// <summary>Connects the first reference found on USB as ReferenceConnectionGuideViewModelBase does.</summary>
        internal cReferenceInstrument ConnectReference(int index = 0)
        {
            cReferenceInstrument reference = Manager.getReferenceManager().getReferenceInstrument(index);
            if (reference.getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                Assert.Equal(cLibraryManager.NO_ERROR, reference.searchUsbInstrument());
                string serial = reference.getUsbSerialNumber(0);
                reference.setDefinedSerialNumber(0, serial);
                reference.setRemoteParameter(serial);
            }
            Observer done = new Observer();
            reference.setObserver(done, 0);
            Assert.Equal(cLibraryManager.NO_ERROR, reference.open(true));
            done.Wait();
            return reference;
        }
    }

    /// <summary>Connects the target as TargetConnectionGuideViewModel does, and returns what open(true) gave.</summary>
    internal static class Target
    {
        internal static int Connect(cTargetInstrument target, cInstrument.eRemoteInterface line, string parameter)
        {
            target.setRemoteInterface(line);
            if (line == cInstrument.eRemoteInterface.RS232)
            {
                target.setDelimiterEoi(cTargetInstrument.eDelimiterEoi.LF);
                target.setRemoteParameterForRS232(int.Parse(parameter), cInstrumentSub.eRS232BoudRate.___9600BPS,
                    cInstrumentSub.eRS232Format._8BIT___NO_PARITY_1______STOP_BIT, cInstrumentSub.eRS232Handshaking.NONE);
            }
            else
            {
                target.setRemoteParameter(parameter);
            }
            Observer done = new Observer();
            target.setObserver(done, 0);
            Assert.Equal(cLibraryManager.NO_ERROR, target.open(true));
            done.Wait();
            target.clearObserver();
            return target.getReturnValue();
        }
    }

    /// <summary>Keeps the notices of a library subject, and waits for one.</summary>
    internal sealed class Observer : iLibraryObserver
    {
        private readonly System.Collections.Concurrent.BlockingCollection<int> notices = new System.Collections.Concurrent.BlockingCollection<int>();

        public void notify(int factor, uint n)
        {
            notices.Add(factor);
        }

        /// <summary>Waits for the notice with this factor (COMPLETE of an instrument or the backup is 0).</summary>
        internal void Wait(int factor = 0)
        {
            while (true)
            {
                Assert.True(notices.TryTake(out int seen, TimeSpan.FromSeconds(30)), "no notice from the library");
                if (seen == factor)
                {
                    return;
                }
            }
        }
    }
}
