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
            string bad = bench.AddPattern("AC_WT310E_LS3300.csv", "AC_BAD", t => t.Replace("AC,A,1,,,1A,1A", "AC,A,1,,,1A,1Z"));
            cPatternManager patterns = bench.Manager.getPatternManager();

            Assert.Equal(cLibraryManager.NO_ERROR, patterns.makePatternFileList());
            Assert.Equal(2, patterns.getPatternFileCount());
            cPatternFile good = Enumerable.Range(0, 2).Select(patterns.getPatternFile).Single(p => p.getFileName() == "AC_WT310E_LS3300.csv");
            Assert.Equal("WT310E", good.getModel());
            Assert.Equal("AC V-A-W check with LS3300", good.getComment());

            Assert.Equal(cLibraryManager.NO_ERROR, patterns.analyzePatternFile("AC_WT310E_LS3300.csv"));
            Assert.Equal(cLibraryManager.PATTERN_FILE_ERROR, patterns.analyzePatternFile("AC_BAD.csv"));
            string log = File.ReadAllText(Path.ChangeExtension(bad, null) + "_ErrorLog.txt");
            Assert.Contains("Row:13", log);
        }
    }
}
