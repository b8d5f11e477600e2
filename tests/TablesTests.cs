/*
 * Checks the program's editor tables through the shared program: device definition libraries are
 * filled when it starts, cells typed into new rows are parsed into device and output fields, and
 * rows are found by name even after a rename. It also checks that a port made in a port editor
 * takes that editor's kind and its protocol's definition, and that a TXI type sets a device size.
 * Each test adds rows with AddRow and edits them with SetCell, as a user would, and then reads the
 * program's lookup tables.
 */
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// xUnit runs the classes of the "Program" collection one after another on one shared
    /// ProgramFixture, so rows added here stay in the program for later tests.
    /// </summary>
    [Collection("Program")]
    public class TablesTests
    {
        private readonly ProgramFixture program;
        private readonly frmTallySystem form;

        public TablesTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
        }

        [Fact]
        public void DefinitionFilesLoadAtStart()
        {
            // Both tables must have keys, so loading either definition file at start cannot fail
            // silently.
            Assert.NotEmpty(form.GetResourceDeviceLibrary().GetResourceDeviceTable().Keys);
            Assert.NotEmpty(form.GetStatusDeviceLibrary().GetStatusDeviceTable().Keys);
        }

        [Fact]
        public void DestinationDeviceLevelIsParsedIntoDeviceAndOutput()
        {
            Destination dest = program.AddRow<Destination>(TableType.DESTINATIONS);
            program.SetCell(dest, "Name", "MON 1");
            program.SetCell(dest, "AvailableDeviceName", "RTR Level 2");
            program.SetCell(dest, "AvailableDeviceIO", "OUT 7");

            // The level number in "RTR Level 2" becomes the bracketed index, and the typed output
            // follows the "::": "RTR" + "[2]" + "::OUT 7".
            Assert.Equal("RTR[2]::OUT 7", dest.DeviceOutput);
            Assert.Equal("RTR Level 2", dest.AvailableDeviceName);
            // Assert.Same proves that the name lookup returns this row object and not a copy.
            Assert.Same(dest, Tables.GetDestinationEntry("MON 1"));
        }

        [Fact]
        public void RenamedRowIsFoundUnderItsNewName()
        {
            Source src = program.AddRow<Source>(TableType.SOURCES);
            // Clearing the modified flag first means the assertion below can only pass if the name
            // edit set it again.
            frmTallySystem.SetModifiedSession(false, false);
            program.SetCell(src, "Name", "CAM 1");
            Assert.True(frmTallySystem.SessionModified);
            Assert.Same(src, Tables.GetSourceEntry("CAM 1"));

            program.SetCell(src, "Name", "CAM 2");
            Assert.Same(src, Tables.GetSourceEntry("CAM 2"));
            // After the rename the old name must no longer resolve, so the lookup is re-keyed and
            // not just extended.
            Assert.Null(Tables.GetSourceEntry("CAM 1"));
        }

        [Fact]
        public void PortMadeInItsEditorTakesTheEditorsKindAndItsProtocolsDefinition()
        {
            PortDevice port = program.AddRow<PortDevice>(TableType.UMD_PORTS);
            program.SetCell(port, "Name", "UMD PORT");
            program.SetCell(port, "Protocol", "UMD IP");

            // The row was made in the UMD ports editor and its Type was never set, so the editor
            // supplies it.
            Assert.Equal(PortDeviceType.UMD, port.Type);
            Assert.Equal("GENERIC_UMD_IP", port.GetStatusDeviceInfo().DeviceID);
            Assert.True(port.PortUsage.UseTCPIP);
            // The port is looked up by name and kind together, so the kind must already be UMD for
            // it to be found.
            Assert.Same(port, PortDeviceList.GetPortDevice("UMD PORT", PortDeviceType.UMD));
        }

        [Fact]
        public void TxiTypeSetsA4212Size()
        {
            // The GPI port is created first so the TXI device's PortName can refer to a port that
            // exists.
            PortDevice port = program.AddRow<PortDevice>(TableType.PARALLEL_INTERFACE_PORTS);
            program.SetCell(port, "Name", "GPI PORT");
            Parallel4212Device txi = program.AddRow<Parallel4212Device>(TableType.TXI_PARALLEL_INTERFACE_DEVICES);
            program.SetCell(txi, "Name", "TXI 1");
            program.SetCell(txi, "ParallelTXIType", "TXI-80");
            program.SetCell(txi, "PortName", "GPI PORT");

            // The size comes from the number in the TXI type "TXI-80" and is kept as text.
            Assert.Equal("80", txi.Size);
        }
    }
}
