/*
 * Tests connecting to the reference instrument named in the selected pattern. One test finds an
 * LS3300 on USB, matches its model and serial, and configures it. The other opens a 2560A over
 * GPIB at the address written in its pattern row and refuses a row whose serial differs from the
 * connected unit's. Each connecting Bench shuts its manager down at the end.
 */
using CalibrationClassLibrary;
using Xunit;

namespace CalibrationClassLibrary.Tests
{
    public class ReferenceConnectionTests
    {
        [Fact]
        public void FindsTheLs3300OnUsbAndOpensIt()
        {
            Bench bench = new Bench();
            bench.Select("AC_WT310E_LS3300.csv");

            cReferenceInstrument ls3300 = bench.ConnectReference();

            Assert.Equal(cLibraryManager.NO_ERROR, ls3300.getReturnValue());
            Assert.Equal("91N000001", ls3300.getUsbSerialNumber(0));
            Assert.Equal(1, ls3300.getUsbSerialNumberCount());
            Assert.True(ls3300.isModelMatched());
            Assert.True(ls3300.isSerialNumberMatched(0));
            Assert.True(ls3300.isConnected(0));
            // Only one unit was found, so index 1 has no connection.
            Assert.False(ls3300.isConnected(1));
            Assert.Equal(cLibraryManager.NO_ERROR, ls3300.initializeConfiguration());
            bench.Manager.shutdown();
        }

        [Fact]
        public void Opens2560AOnGpibAtThePatternsAddressAndRefusesAnotherSerial()
        {
            Bench bench = new Bench();
            // The row switches to GPIB at address 1 and keeps an empty serial, which the
            // assertions below show is accepted with the unit's own serial.
            bench.Select("DC_WT310E_2560A.csv", t => t.Replace("2560A,VA,,USB,", "2560A,VA,,GPIB,1"));
            cReferenceInstrument gpib = bench.ConnectReference();
            Assert.Equal(cLibraryManager.NO_ERROR, gpib.getReturnValue());
            Assert.Equal("91P000002", gpib.getConnectedSerialNumber(0));
            Assert.Equal(cLibraryManager.NO_ERROR, gpib.initializeConfiguration());
            bench.Manager.shutdown();

            // A second Bench with serial 91P999999 in the row must come back as
            // NOT_MATCHED_INSTRUMENT, because the unit on the bus reports 91P000002.
            Bench other = new Bench();
            other.Select("DC_WT310E_2560A.csv", t => t.Replace("2560A,VA,,USB,", "2560A,VA,91P999999,GPIB,1"));
            Assert.Equal(cLibraryManager.NOT_MATCHED_INSTRUMENT, other.ConnectReference().getReturnValue());
        }
    }
}
