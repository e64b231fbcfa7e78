/*
 * Tests the target instrument that a pattern names. It connects a WT310E over USBTMC and a WT210
 * over RS232 and GPIB, refuses a wrong model or a missing option, and round-trips settings through
 * a backup file. The backUp helper runs in a fixed order: set the observer, read the backup
 * command file, send the list, wait on the observer, clear it, check the result, and write the
 * backup file. The restore test takes a backup, lets initializeConfiguration change the rate,
 * restores from the file, and expects a second backup to match the first. An unsupported model
 * still connects without a model check, while a target with no interface cannot open, yet its
 * backup calls return NO_ERROR.
 */
using System.IO;
using System.Threading.Tasks;
using CalibrationClassLibrary;
using Xunit;

namespace CalibrationClassLibrary.Tests
{
    public class TargetBackupTests
    {
        /// <summary>
        /// Returns the text of the single backup file so callers can check for commands or compare
        /// two backups.
        /// </summary>
        private static string backUp(Bench bench, cBackupManager backup)
        {
            Observer done = new Observer();
            backup.setObserver(done, 0);
            Assert.Equal(cLibraryManager.NO_ERROR, backup.readBackupCommandFile());
            Assert.Equal(cLibraryManager.NO_ERROR, backup.sendCommandList(true));
            // sendCommandList(true) is followed by a wait on the observer, and only after that is
            // getReturnValue checked and the backup file made.
            done.Wait();
            backup.clearObserver();
            Assert.Equal(cLibraryManager.NO_ERROR, backup.getReturnValue());
            Assert.Equal(cLibraryManager.NO_ERROR, backup.makeBackupFile(backup.findBackupFile()));
            // Assert.Single needs exactly one file in the Backup folder, which is why the restore
            // test deletes the first backup before taking the second.
            string file = Assert.Single(Directory.GetFiles(bench.Calibrate("Backup")));
            // The backup file name starts with the connected model and serial, joined by hyphens.
            Assert.StartsWith("WT310E-C2QD00003-", Path.GetFileName(file));
            return File.ReadAllText(file);
        }

        [Fact]
        public async Task ConnectsTheWt310eBacksItUpAndRestoresIt()
        {
            Bench bench = new Bench();
            bench.Select("AC_WT310E_LS3300.csv");
            cTargetInstrument target = bench.Manager.getTargetManager().getTargetInstrument();
            cBackupManager backup = bench.Manager.getBackupManager();

            Assert.Equal(cLibraryManager.NO_ERROR, Target.Connect(target, cInstrument.eRemoteInterface.USBTMC, "C2QD00003"));
            Assert.Equal("WT310E", target.getConnectedModel());
            Assert.Equal("C2QD00003", target.getConnectedSerialNumber());
            Assert.Equal("NONE", target.getConnectedOption());

            string first = backUp(bench, backup);
            Assert.Contains(":INP:VOLT:RANG 300V", first);
            Assert.Contains(":RATE 0.25", first);

            Assert.Equal(cLibraryManager.NO_ERROR, target.initializeConfiguration());   // sends the pattern's :RATE 0.5
            Assert.Equal(cLibraryManager.NO_ERROR, backup.readBackupFile());
            // The restore sends the commands read from the backup file, and the test awaits them
            // before taking the next backup.
            Assert.Equal(cLibraryManager.NO_ERROR, await backup.sendCommandListAwait(false));

            File.Delete(Assert.Single(Directory.GetFiles(bench.Calibrate("Backup"))));
            // Equal text shows the restore undid the :RATE 0.5 sent by initializeConfiguration and
            // brought back the saved :RATE 0.25.
            Assert.Equal(first, backUp(bench, backup));
            bench.Manager.shutdown();
        }

        /// <summary>
        /// Each case edits the target row of the pattern; the WT310E on the bench rejects it with
        /// the code given.
        /// </summary>
        [Theory]
        [InlineData("WT332E,,AC", cLibraryManager.NOT_MATCHED_INSTRUMENT)]   // the pattern names another model
        [InlineData("WT310E,EX1,AC", cLibraryManager.NOT_MATCHED_OPTION)]    // an option the instrument lacks
        public void RefusesAnotherModelOrAMissingOption(string targetRow, int expected)
        {
            Bench bench = new Bench();
            bench.Select("AC_WT310E_LS3300.csv", t => t.Replace("WT310E,,AC", targetRow));
            cTargetInstrument target = bench.Manager.getTargetManager().getTargetInstrument();
            Assert.Equal(expected, Target.Connect(target, cInstrument.eRemoteInterface.USBTMC, "C2QD00003"));
            target.close();
        }

        [Fact]
        public void ConnectsAWt210OverRs232AndGpib()
        {
            Bench bench = new Bench();
            bench.Select("AC_WT310E_LS3300.csv", t => t.Replace("WT310E,,AC", "WT210,,AC"));
            cTargetInstrument target = bench.Manager.getTargetManager().getTargetInstrument();

            // One target object is reused, so it is closed before reconnecting; the address is a
            // port number for RS232 and a bus address for GPIB.
            Assert.Equal(cLibraryManager.NO_ERROR, Target.Connect(target, cInstrument.eRemoteInterface.RS232, "3"));
            Assert.Equal("WT210", target.getConnectedModel());
            target.close();
            Assert.Equal(cLibraryManager.NO_ERROR, Target.Connect(target, cInstrument.eRemoteInterface.GPIB, "2"));
            Assert.Equal("WT210", target.getConnectedModel());
            target.close();
        }

        [Fact]
        public async Task UnknownModelOpensWithoutModelCheckAndManualEntryBacksUpNothing()
        {
            Bench bench = new Bench();
            bench.Select("AC_WT310E_LS3300.csv", t => t.Replace("WT310E,,AC", "XY100,,AC"));
            cTargetInstrument target = bench.Manager.getTargetManager().getTargetInstrument();
            // XY100 is not a supported model, yet the next connect at the VXI11 loopback address
            // still returns NO_ERROR.
            Assert.False(target.isSupported());
            Assert.Equal(cLibraryManager.NO_ERROR, Target.Connect(target, cInstrument.eRemoteInterface.VXI11, "127.0.0.1"));
            target.close();

            cBackupManager backup = bench.Manager.getBackupManager();
            // With no interface set, open returns CANT_OPEN.
            target.setRemoteInterface(cInstrument.eRemoteInterface.NONE);
            Assert.Equal(cLibraryManager.CANT_OPEN, target.open());
            Assert.Equal(cLibraryManager.NO_ERROR, backup.readBackupCommandFile());
            // Reading and sending the backup commands still report NO_ERROR, and the target stays
            // closed afterwards.
            Assert.Equal(cLibraryManager.NO_ERROR, backup.sendCommandList());
            Assert.Equal(cLibraryManager.NO_ERROR, await backup.sendCommandListAwait(false));
            Assert.False(target.isOpened());
        }
    }
}
