/*
 * These tests drive the calibration library from start to finish against the simulated bench. Each
 * test makes a fresh Bench, and ready selects a pattern, connects and initializes every reference
 * and then the target. The points are run with runCalibration, and an Observer waits for the
 * library's COMPLETE or PAUSE notices before the test reads displayed values, results, percent of
 * spec, error rates or the saved result file. outputOf opens its own TMCTL line to ask a reference
 * whether its output is on. The order matters: the observer is set before a run starts, and
 * shutdown is called last.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using CalibrationClassLibrary;
using Xunit;

namespace CalibrationClassLibrary.Tests
{
    public class CalibrationTests
    {
        /// <summary>Selects the pattern, connects and initializes the references and the target as the pages do.</summary>
        private static cCalibrationManager ready(Bench bench, string pattern, cInstrument.eRemoteInterface line, string target, Func<string, string> edit = null)
        {
            bench.Select(pattern, edit);
            // References are connected and configured one at a time by index, and only after the
            // pattern has been selected.
            for (int i = 0; i < bench.Manager.getReferenceManager().getReferenceInstrumentCount(); i++)
            {
                Assert.Equal(cLibraryManager.NO_ERROR, bench.ConnectReference(i).getReturnValue());
                Assert.Equal(cLibraryManager.NO_ERROR, bench.Manager.getReferenceManager().getReferenceInstrument(i).initializeConfiguration());
            }
            cTargetInstrument instrument = bench.Manager.getTargetManager().getTargetInstrument();
            // With NONE the target is never opened, and the text passed in is set as its serial
            // number instead; pausedForATypedValue relies on this path for manual entry.
            if (line != cInstrument.eRemoteInterface.NONE)
            {
                Assert.Equal(cLibraryManager.NO_ERROR, Target.Connect(instrument, line, target));
                Assert.Equal(cLibraryManager.NO_ERROR, instrument.initializeConfiguration());
            }
            else
            {
                instrument.setRemoteInterface(line);
                instrument.setConnectedSerialNumber(target);
            }
            return bench.Manager.getCalibrationManager();
        }

        /// <summary>Runs the enabled points one after another, as CalibrationExecuterViewModel does in auto mode.</summary>
        private static void runAll(cCalibrationManager calibration)
        {
            Observer notices = new Observer();
            calibration.setObserver(notices, 0);
            // Each pass starts its search one past the last point run, and a negative index ends
            // the loop.
            for (int point = calibration.getNextCalibrationPoint(0, true); point >= 0; point = calibration.getNextCalibrationPoint(point + 1, true))
            {
                calibration.setSelectedCalibrationPointIndex(point);
                Assert.Equal(cLibraryManager.NO_ERROR, calibration.runCalibration());
                // The next point is not started until COMPLETE arrives; starting it while one is
                // running is refused with ALREADY_EXECUTION, as the overlapping-run test shows.
                notices.Wait((int)cCalibrationManager.eNoticeFactor.COMPLETE);
                Assert.Equal(cLibraryManager.NO_ERROR, calibration.getCalibrationReturnValue());
            }
            calibration.clearObserver();
        }

        /// <summary>Asks a reference on the bench whether its output is on, as the instrument would answer.</summary>
        private static string outputOf(string usbSerial)
        {
            // The TMCTL device list is static and shared, so this second connection reads the same
            // device memory that the library's own connections wrote. The wire code 7 is USBTMC in
            // that list's wire table.
            TmctlAPINet.TMCTL line = new TmctlAPINet.TMCTL();
            int id = -1, received = 0;
            StringBuilder reply = new StringBuilder();
            Assert.Equal(0, line.Initialize(7, usbSerial, ref id));
            // The results of Send and Receive are not checked, so a failed Receive leaves the
            // builder empty and the method returns "".
            line.Send(id, ":OUTP:STAT?");
            line.Receive(id, reply, 64, ref received);
            line.Finish(id);
            return reply.ToString();
        }

        [Fact]
        public void RunsTheAcSampleAndJudgesEveryPointGood()
        {
            Bench bench = new Bench();
            cCalibrationManager calibration = ready(bench, "AC_WT310E_LS3300.csv", cInstrument.eRemoteInterface.USBTMC, "C2QD00001");

            runAll(calibration);

            Assert.Equal(3, calibration.getCalibrationPointCount());
            for (int i = 0; i < 3; i++)
            {
                // On this target the measured value equals the generated one, so each point sits
                // at 0% of spec and a 0.00% error rate.
                Assert.Equal(calibration.getDisplayedGeneratedValue(i), calibration.getDisplayedMeasuredValue(i));
                Assert.Equal(cCalibrationManager.eResult.GOOD, calibration.getResult(i));
                Assert.Equal("0%", calibration.getPercentOfSpec(i));
                Assert.Equal("0.00%", calibration.getErrorRate(i));
            }
            Assert.Equal("100.00V", calibration.getDisplayedMeasuredValue(0));
            // Once every point has run, the reference's output has been switched off again, and
            // the stored :OUTP:STAT answers "0".
            Assert.Equal("0", outputOf("91N000001"));
            bench.Manager.shutdown();
        }

        [Fact]
        public void ATargetReadingOnePercentHighFailsTheVoltagePoint()
        {
            Bench bench = new Bench();
            // This serial picks a different target, which reads 101.00V for the 100V point, 1%
            // high, and so fails.
            cCalibrationManager calibration = ready(bench, "AC_WT310E_LS3300.csv", cInstrument.eRemoteInterface.USBTMC, "C2QD00002");
            calibration.setSelectedCalibrationPointIndex(0);
            Observer notices = new Observer();
            calibration.setObserver(notices, 0);

            Assert.Equal(cLibraryManager.NO_ERROR, calibration.runCalibration());
            notices.Wait((int)cCalibrationManager.eNoticeFactor.COMPLETE);

            Assert.Equal("101.00V", calibration.getDisplayedMeasuredValue(0));
            Assert.Equal(cCalibrationManager.eResult.FAIL, calibration.getResult(0));
            Assert.Equal("1.00%", calibration.getErrorRate(0));
            bench.Manager.shutdown();
        }

        [Theory]
        [InlineData("WT1801-01", "127.0.0.2")]
        [InlineData("760101-01", "127.0.0.3")]
        public void RunsTheAcSampleOnAWt1800OrWt1600(string model, string address)
        {
            Bench bench = new Bench();
            // The model name in the pattern is rewritten, so the same AC pattern runs against a
            // VXI11 target at the given address.
            cCalibrationManager calibration = ready(bench, "AC_WT310E_LS3300.csv", cInstrument.eRemoteInterface.VXI11, address,
                t => t.Replace("WT310E,,AC", model + ",,AC"));

            runAll(calibration);

            // Point 2 is the power point: 100V and the reference current give 100.0W.
            Assert.Equal("100.0W", calibration.getDisplayedMeasuredValue(2));
            Assert.Equal(cCalibrationManager.eResult.GOOD, calibration.getResult(2));
            bench.Manager.shutdown();
        }

        [Fact]
        public void RunsTheDcSampleWithA2560A()
        {
            Bench bench = new Bench();
            cCalibrationManager calibration = ready(bench, "DC_WT310E_2560A.csv", cInstrument.eRemoteInterface.USBTMC, "C2QD00001");

            runAll(calibration);

            Assert.Equal("10.000V", calibration.getDisplayedMeasuredValue(0));
            Assert.Equal("0.5000A", calibration.getDisplayedMeasuredValue(1));
            Assert.Equal(cCalibrationManager.eResult.GOOD, calibration.getResult(0));
            Assert.Equal(cCalibrationManager.eResult.GOOD, calibration.getResult(1));
            bench.Manager.shutdown();
        }

        /// <summary>Keeps the return value that each COMPLETE notice comes with, until there are two.</summary>
        private sealed class ReturnValues : iLibraryObserver
        {
            internal cCalibrationManager Calibration;
            internal readonly System.Collections.Generic.List<int> Seen = new System.Collections.Generic.List<int>();
            /// <summary>
            /// Both completes once two COMPLETE notices have been recorded, which is how the async
            /// test awaits both overlapping runs.
            /// </summary>
            internal readonly TaskCompletionSource Both = new TaskCompletionSource();

            public void notify(int factor, uint n)
            {
                lock (Seen)
                {
                    if (factor == (int)cCalibrationManager.eNoticeFactor.COMPLETE)
                    {
                        // The return value is read while the notice is being handled, so each
                        // entry is the value that its own run finished with.
                        Seen.Add(Calibration.getCalibrationReturnValue());
                    }
                    // TrySetResult is used so that any later notice after the second does not
                    // throw on a completed task.
                    if (Seen.Count == 2)
                    {
                        Both.TrySetResult();
                    }
                }
            }
        }

        /// <summary>The pool starts a thread for each run at once, so the two runs overlap as they do beside the program's window thread.</summary>
        [Fact]
        public async Task ASecondRunWhileThePointIsSettingUpIsRefused()
        {
            Bench bench = new Bench();
            cCalibrationManager calibration = ready(bench, "AC_WT310E_LS3300.csv", cInstrument.eRemoteInterface.USBTMC, "C2QD00001");
            ReturnValues returns = new ReturnValues { Calibration = calibration };
            calibration.setObserver(returns, 0);
            calibration.setSelectedCalibrationPointIndex(0);
            // Raising the pool minimum lets both runs get threads at once instead of waiting for
            // the pool to grow, so they really overlap.
            System.Threading.ThreadPool.SetMinThreads(8, 8);

            Assert.Equal(cLibraryManager.NO_ERROR, calibration.runCalibration());
            // The second call is accepted here too; it is refused only in its COMPLETE notice,
            // which carries ALREADY_EXECUTION.
            Assert.Equal(cLibraryManager.NO_ERROR, calibration.runCalibration());

            await returns.Both.Task.WaitAsync(TimeSpan.FromSeconds(30));
            // The refused run reports first, and the first run still finishes normally with a GOOD
            // result.
            Assert.Equal(new[] { cLibraryManager.ALREADY_EXECUTION, cLibraryManager.NO_ERROR }, returns.Seen);
            Assert.Equal(cCalibrationManager.eResult.GOOD, calibration.getResult(0));
            bench.Manager.shutdown();
        }

        /// <summary>Starts the first point on a target the library doesn't know, and waits until it pauses for the typed value.</summary>
        private static cCalibrationManager pausedForATypedValue(Bench bench, out Observer notices)
        {
            // XY100 is a model the library doesn't know, and with no remote line it can't read the
            // target, so the point pauses for the value to be typed in.
            cCalibrationManager calibration = ready(bench, "AC_WT310E_LS3300.csv", cInstrument.eRemoteInterface.NONE, "X0001",
                t => t.Replace("WT310E,,AC", "XY100,,AC"));
            notices = new Observer();
            calibration.setObserver(notices, 0);
            calibration.setSelectedCalibrationPointIndex(0);
            Assert.Equal(cLibraryManager.NO_ERROR, calibration.runCalibration());
            notices.Wait((int)cCalibrationManager.eNoticeFactor.PAUSE);
            return calibration;
        }

        /// <summary>Manual entry: the point pauses for the typed value, which is judged against the tolerance.</summary>
        [Theory]
        [InlineData("100.05", cCalibrationManager.eResult.GOOD, "20%")]      // within 70% of the tolerance (±0.25V)
        [InlineData("99.80", cCalibrationManager.eResult.WARNING, "-80%")]   // inside the tolerance, past the threshold
        [InlineData("100.25", cCalibrationManager.eResult.WARNING, "100%")]  // on the tolerance's edge
        [InlineData("100.30", cCalibrationManager.eResult.FAIL, "120%")]     // outside the tolerance
        public void ATypedValueIsJudgedForATargetTheLibraryDoesNotKnow(string typed, cCalibrationManager.eResult expected, string percentOfSpec)
        {
            Bench bench = new Bench();
            cCalibrationManager calibration = pausedForATypedValue(bench, out Observer notices);
            Assert.Equal(cCalibrationManager.eCalibrationState.PAUSE, calibration.getCalibrationState());
            // While the point waits for the typed value, the reference output stays on.
            Assert.Equal("1", outputOf("91N000001"));
            // The typed value stands in for a reading and is judged once releasePaused lets the
            // run continue.
            calibration.setDisplayedMeasuredValue(typed);
            calibration.releasePaused();
            notices.Wait((int)cCalibrationManager.eNoticeFactor.COMPLETE);

            Assert.Equal(cLibraryManager.NO_ERROR, calibration.getCalibrationReturnValue());
            Assert.Equal(typed + "V", calibration.getDisplayedMeasuredValue(0));
            // The pattern row has 0.1% and 0.1% for the 100V setting and the 150V range, which
            // give 0.10V + 0.15V = 0.25V either side of 100V.
            Assert.Equal("99.75V ～ 100.25V", calibration.getTolerance(0));
            Assert.Equal(expected, calibration.getResult(0));
            // Percent of spec is the deviation over the 0.25V tolerance: 100.05 gives 0.05/0.25 =
            // 20%, 99.80 gives -80%, 100.25 gives 100% and 100.30 gives 120%.
            Assert.Equal(percentOfSpec, calibration.getPercentOfSpec(0));
            bench.Manager.shutdown();
        }

        [Fact]
        public void AbortWhileWaitingForTheTypedValueTurnsTheOutputOff()
        {
            Bench bench = new Bench();
            cCalibrationManager calibration = pausedForATypedValue(bench, out Observer notices);
            // abort itself returns NO_ERROR; the run's own return value, read after COMPLETE, is
            // ABORT_PROCESSING.
            Assert.Equal(cLibraryManager.NO_ERROR, calibration.abort());
            notices.Wait((int)cCalibrationManager.eNoticeFactor.COMPLETE);

            Assert.Equal(cLibraryManager.ABORT_PROCESSING, calibration.getCalibrationReturnValue());
            Assert.Equal(cCalibrationManager.eCalibrationState.IDLE, calibration.getCalibrationState());
            // Aborting turns the reference output off and leaves the point with no result, NONE.
            Assert.Equal("0", outputOf("91N000001"));
            Assert.Equal(cCalibrationManager.eResult.NONE, calibration.getResult(0));
            bench.Manager.shutdown();
        }

        /// <summary>The voltage point's row is shorter than its header, as a spreadsheet may save it.</summary>
        [Fact]
        public void SavesTheResultFileWithTheSectionsSerialsValuesAndResults()
        {
            Bench bench = new Bench();
            cCalibrationManager calibration = ready(bench, "AC_WT310E_LS3300.csv", cInstrument.eRemoteInterface.USBTMC, "C2QD00002",
                t => t.Replace("0.1%,0.1%,,,,,,,,,\nAC,A", "0.1%,0.1%\nAC,A"));
            runAll(calibration);
            cResultManager result = bench.Manager.getResultManager();
            // The time stamp is confirmed before the default name is taken; the name begins with
            // the model and the target serial.
            result.confirmTimeStamp();
            result.setComment("checked on the bench");

            string name = result.getDefaultResultFileName();
            Assert.StartsWith("WT310E-C2QD00002-", name);
            Assert.Equal(bench.Calibrate("Result"), result.getDefaultResultFilePath());
            result.saveResultFile(result.getDefaultResultFilePath(), name);

            // The checks index fixed lines of the result file: section headers at 0, 9 and 14, the
            // pattern line at 5, the reference at 8 and the voltage point at 11.
            string[] lines = File.ReadAllLines(Path.Combine(bench.Calibrate("Result"), name));
            Assert.Equal("# Format #", lines[0]);
            Assert.StartsWith("WT310E,,AC V-A-W check with LS3300,0.5,1,,C2QD00002,", lines[5]);
            Assert.Equal("LS3300,,91N000001;IGNORE;IGNORE,USB,", lines[8]);
            Assert.Equal("# Points #", lines[9]);
            // The row keeps the pattern's columns and then the generated 100.00 and measured
            // 101.00, and it ends with Fail for this 1%-high target.
            Assert.StartsWith("AC,V,1,150V,100V,,,,50Hz,,,2,,V,RMS,PERCENT,0.1%,0.1%,,,100.00,101.00,", lines[11]);
            Assert.EndsWith(",Fail", lines[11]);
            Assert.Equal("# Comments #", lines[14]);
            Assert.Equal("checked on the bench", lines[15]);
            bench.Manager.shutdown();
        }
    }
}
