/*
 * Tests how the calibration library lists, reads and analyzes pattern files. Each test builds a
 * fresh Bench and copies the sample AC pattern into it, sometimes under another name and with a
 * text edit to one row, then drives the pattern manager taken from the library manager. Listing
 * runs before any per-file call, since a file is looked up by name in that list. A bad field, a
 * file deleted after listing, or an unparsable quoted field all give PATTERN_FILE_ERROR, and a bad
 * row is also recorded in an error log written beside the pattern.
 */
using System.IO;
using System.Linq;
using CalibrationClassLibrary;
using Xunit;

namespace CalibrationClassLibrary.Tests
{
    public class PatternSelectionTests
    {
        [Fact]
        public void ListsAndAnalyzesThePatternAndLogsABadCell()
        {
            Bench bench = new Bench();
            bench.AddPattern("AC_WT310E_LS3300.csv");
            // The copy keeps the sample's rows but turns the second range on the current row from
            // "1A" into "1Z"; the returned path is kept so the error log can be found next to it.
            string bad = bench.AddPattern("AC_WT310E_LS3300.csv", "AC_BAD", t => t.Replace("AC,A,1,,,1A,1A", "AC,A,1,,,1A,1Z"));
            cPatternManager patterns = bench.Manager.getPatternManager();

            Assert.Equal(cLibraryManager.NO_ERROR, patterns.makePatternFileList());
            Assert.Equal(2, patterns.getPatternFileCount());
            // Both files are listed, so the good one is picked by file name rather than by index,
            // and the test does not depend on listing order.
            cPatternFile good = Enumerable.Range(0, 2).Select(patterns.getPatternFile).Single(p => p.getFileName() == "AC_WT310E_LS3300.csv");
            Assert.Equal("WT310E", good.getModel());
            Assert.Equal("AC V-A-W check with LS3300", good.getComment());

            Assert.Equal(cLibraryManager.NO_ERROR, patterns.analyzePatternFile("AC_WT310E_LS3300.csv"));
            Assert.Equal(cLibraryManager.PATTERN_FILE_ERROR, patterns.analyzePatternFile("AC_BAD.csv"));
            // The log path is the pattern path without its extension plus "_ErrorLog.txt", so
            // .../AC_BAD.csv gives .../AC_BAD_ErrorLog.txt; Row:13 is the row holding the edited
            // field.
            string log = File.ReadAllText(Path.ChangeExtension(bad, null) + "_ErrorLog.txt");
            Assert.Contains("Row:13", log);
        }

        /// <summary>A tolerance in volt-amperes and a level in microamperes analyze, and keep their values.</summary>
        [Fact]
        public void AnalyzesVoltAmpereTolerancesAndMicroampereLevels()
        {
            Bench bench = new Bench();
            // The current row becomes a 5mA range at a 50uA level with 3 digits and the "u"
            // prefix, and the power check changes from a relative 0.1% band to absolute limits of
            // 99.5VA and 100.5VA.
            bench.Select("AC_WT310E_LS3300.csv", t => t
                .Replace("AC,A,1,,,1A,1A,,50Hz,,,4,,A", "AC,A,1,,,5mA,50uA,,50Hz,,,3,u,A")
                .Replace("1,,W,RMS,PERCENT,0.1%,0.1%", "1,,VA,RMS,ABSOLUTE,99.5VA,100.5VA"));
            cCalibrationManager calibration = bench.Manager.getCalibrationManager();

            Assert.Equal("50.000uA", calibration.getDisplayedGeneratedValue(1));
            // The band sits 5.050uA either side of the 50uA level: 50 − 5.050 = 44.950 and 50 +
            // 5.050 = 55.050.
            Assert.Equal("44.950uA ～ 55.050uA", calibration.getTolerance(1));
            // Absolute limits come back exactly as the pattern wrote them, unit included.
            Assert.Equal("99.5VA ～ 100.5VA", calibration.getTolerance(2));
        }

        /// <summary>A pattern that is gone, or has a line that can't be parsed, is an error, and the file is let go.</summary>
        [Fact]
        public void AMissingOrMalformedPatternIsAnError()
        {
            Bench bench = new Bench();
            // AC_GONE is copied so that it gets listed, then deleted once the list is made, so
            // analysis meets a listed name with no file behind it.
            string gone = bench.AddPattern("AC_WT310E_LS3300.csv", "AC_GONE");
            // A closing quote followed by x leaves a field that cannot be parsed.
            string malformed = bench.AddPattern("AC_WT310E_LS3300.csv", "AC_QUOTE", t => t.Replace("AC,A,1,", "AC,\"A\"x,1,"));
            cPatternManager patterns = bench.Manager.getPatternManager();
            patterns.makePatternFileList();
            File.Delete(gone);

            Assert.Equal(cLibraryManager.PATTERN_FILE_ERROR, patterns.analyzePatternFile("AC_GONE.csv"));
            Assert.Equal(cLibraryManager.PATTERN_FILE_ERROR, patterns.analyzePatternFile("AC_QUOTE.csv"));
            Assert.Contains("Row:13", File.ReadAllText(Path.ChangeExtension(malformed, null) + "_ErrorLog.txt"));
            // Opening with FileShare.None throws if anything still holds the file, so this shows
            // the failed analysis let the file go.
            new FileStream(malformed, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
        }
    }
}
