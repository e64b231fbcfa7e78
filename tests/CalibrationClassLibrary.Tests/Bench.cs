using System;
using System.IO;
using CalibrationClassLibrary;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalibrationClassLibrary.Tests
{
    /// <summary>
    /// A fresh HOME with a Documents folder, so that cLibraryManager makes its Calibrate folders there,
    /// and helpers that lay pattern files from Data/ under Calibrate/Master.
    /// </summary>
    internal sealed class Bench
    {
        internal static readonly string DataDirectory = Path.Combine(AppContext.BaseDirectory, "Data");

        internal readonly string Home = Path.Combine(Path.GetTempPath(), "calbench-" + Guid.NewGuid().ToString("N"));
        internal readonly cLibraryManager Manager;

        internal Bench()
        {
            Directory.CreateDirectory(Path.Combine(Home, "Documents"));
            Environment.SetEnvironmentVariable("HOME", Home);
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
            return path;
        }
    }
}
