/*
 * These xUnit tests check the row validation of the table editors and the port configuration panel
 * by driving the live form held by ProgramFixture. The fixture is shared through the "Program"
 * collection, so the form keeps its state from one test to the next. Each test adds rows with
 * AddRow, edits them with SetCell, and reads the resulting message through Error. Error finds the
 * grid whose IList data source holds the row and returns the ErrorText of the cell bound to the
 * named property. Some tests first load SessionXml through OpenSession, and the panel test reads
 * private controls of the form by reflection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// The row checks of the table editors, shown on the grids as rows change, and the checks of
    /// the port configuration panel.
    /// </summary>
    [Collection("Program")]
    public class ValidationTests
    {
        /// <summary>
        /// The shared fixture that owns the form and supplies the row, cell and menu helpers.
        /// </summary>
        private readonly ProgramFixture program;
        /// <summary>
        /// Cached from program.Form so that tests can call the form's table and session methods
        /// directly.
        /// </summary>
        private readonly frmTallySystem form;

        /// <summary>
        /// xUnit injects the one fixture instance created for the "Program" collection.
        /// </summary>
        public ValidationTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
        }

        /// <summary>
        /// Three 4211 devices (the second without a port) whose GPI output units each have
        /// "OUT 1", a router (numbering its I/O) with a video level, and a subroutine table
        /// holding "SUB V".
        /// </summary>
        private const string SessionXml = @"<?xml version=""1.0"" encoding=""utf-8""?>
<TallyConsoleApplication><version>2.0</version><session>
  <session_portRouterList><session_portRouterList_entry><name>VT RTR PORT</name><port_type>ROUTER</port_type><device_id>GENERIC_ROUTER_SERIAL</device_id></session_portRouterList_entry></session_portRouterList>
  <session_portGPIList>
    <session_portGPIList_entry><name>VT GPI 1</name><port_type>PARALLEL_4211</port_type></session_portGPIList_entry>
    <session_portGPIList_entry><name>VT GPI 2</name><port_type>PARALLEL_4211</port_type></session_portGPIList_entry>
  </session_portGPIList>
  <interface_devices_4211>
    <interface_device_entry><device_type>PARALLEL_4211</device_type><name>PAR V1</name><port_name>VT GPI 1</port_name></interface_device_entry>
    <interface_device_entry><device_type>PARALLEL_4211</device_type><name>PAR V3</name></interface_device_entry>
    <interface_device_entry><device_type>PARALLEL_4211</device_type><name>PAR V2</name><port_name>VT GPI 2</port_name></interface_device_entry>
  </interface_devices_4211>
  <switcher_router_devices><switcher_router_entry><name>RTRV</name><port_name>VT RTR PORT</port_name><levels>V</levels>
    <resource_device level=""V""><input_item><name>IN 1</name></input_item><input_item><name>7</name></input_item></resource_device>
  </switcher_router_entry></switcher_router_devices>
  <extended_global_tables><extended_global_table_entry name=""EXT V""><expression_entry><control_style>SUB V</control_style></expression_entry></extended_global_table_entry></extended_global_tables>
  <gpi_outputs>
    <gpi_output_unit name=""PAR V1""><gpi_output_entry><name>OUT 1</name><address>1</address></gpi_output_entry></gpi_output_unit>
    <gpi_output_unit name=""PAR V3""><gpi_output_entry><name>OUT 1</name><address>1</address></gpi_output_entry></gpi_output_unit>
    <gpi_output_unit name=""PAR V2""><gpi_output_entry><name>OUT 1</name><address>1</address></gpi_output_entry></gpi_output_unit>
  </gpi_outputs>
</session></TallyConsoleApplication>";

        #region Tests

        [Fact]
        public void DuplicateStyleNameIsFlaggedOnBothRowsAndClearedWhenOneIsRenamed()
        {
            // AddRow is called without a key for this table, and SetCell then writes the property
            // through the grid so that validation runs.
            ControlExpression first = program.AddRow<ControlExpression>(TableType.CROSSPOINT_EXPRESSIONS);
            program.SetCell(first, "Name", "VT DUP");
            ControlExpression second = program.AddRow<ControlExpression>(TableType.CROSSPOINT_EXPRESSIONS);
            program.SetCell(second, "Name", "VT DUP");
            // Adding the second row also re-checks the first, so both cells carry the duplicate
            // message.
            Assert.StartsWith("Duplicate expression name was found", Error(first, "Name"));
            Assert.StartsWith("Duplicate expression name was found", Error(second, "Name"));

            program.SetCell(second, "Name", "VT DUP 2");
            // An empty ErrorText means no error, and the first row clears even though only the
            // second row was renamed.
            Assert.Equal("", Error(first, "Name"));
            Assert.Equal("", Error(second, "Name"));
        }

        [Fact]
        public void NamesMustBePresentWithoutATrailingSpace()
        {
            Source src = program.AddRow<Source>(TableType.SOURCES);
            // The name is present but ends in a space, so only the trailing-space rule fires.
            program.SetCell(src, "Name", "VT CAM ");
            Assert.Equal("Name cannot end with a space", Error(src, "Name"));

            RCPButtonGroup group = program.AddRow<RCPButtonGroup>(TableType.RCP_BUTTON_GROUPS);
            program.SetCell(group, "Name", "VT GRP");
            // The extra argument is the parent group name, which selects the macro table belonging
            // to "VT GRP".
            RCPMacroDefinition macro = program.AddRow<RCPMacroDefinition>(TableType.RCP_MACROS, "VT GRP");
            // Setting Value while Name is still unset brings up the missing-name message on the
            // Name cell.
            program.SetCell(macro, "Value", "1");
            Assert.Equal("No macro name was assigned", Error(macro, "Name"));
            program.SetCell(macro, "Name", "VT M1");
            Assert.Equal("", Error(macro, "Name"));
        }

        [Fact]
        public void SubroutineNameTakenInAnotherSubroutineTableIsFlagged()
        {
            // The loaded session supplies subroutine table EXT V, which already holds "SUB V".
            OpenSession();
            // This table is keyed by an empty string rather than by a parent name.
            GlobalExpression sub = program.AddRow<GlobalExpression>(TableType.GLOBAL_EXPRESSIONS, "");
            program.SetCell(sub, "Name", "SUB V");
            // The message names the other table that holds the name, which shows the check looks
            // beyond this table.
            Assert.Equal("Duplicate expression name exists in subroutines table EXT V", Error(sub, "Name"));
            program.SetCell(sub, "Name", "SUB W");
            Assert.Equal("", Error(sub, "Name"));
        }

        [Fact]
        public void DisplayUnitIsFlaggedForItsTsiNameLengthSerialPortAndSections()
        {
            UMDDevice umd = program.AddRow<UMDDevice>(TableType.DISPLAYS);
            // The name has 32 characters and the expected overrun is 6, so the limit being checked
            // is 26.
            program.SetCell(umd, "Name", "VT DISPLAY WITH A VERY LONG NAME");
            Assert.Equal("Display name exceeds length limit by 6 character(s)", Error(umd, "Name"));
            // A new display row also lacks a serial ID and a port, so those cells are flagged at
            // the same time.
            Assert.Equal("ID/Serial# for display unit has not been assigned", Error(umd, "SerialID"));
            Assert.Equal("No UMD port has been selected", Error(umd, "PortName"));

            PortDevice port = program.AddRow<PortDevice>(TableType.UMD_PORTS);
            program.SetCell(port, "Name", "VT UMD PORT");
            program.SetCell(port, "Type", PortDeviceType.UMD);
            program.SetCell(port, "Protocol", "Generic Display (Serial)");
            // deviceInfo is set directly from the library entry whose alias matches the Protocol
            // cell.
            port.deviceInfo = form.GetStatusDeviceLibrary().GetStatusDeviceInfoByAlias("Generic Display (Serial)");
            program.SetCell(umd, "Name", "VT UMD 1");
            program.SetCell(umd, "PortName", "VT UMD PORT");
            program.SetCell(umd, "SerialID", "4");
            // With a valid name, serial and port in place, only the section count of 4 stays
            // flagged, against a limit of 3.
            program.SetCell(umd, "Section", 4);
            Assert.Equal("", Error(umd, "Name"));
            Assert.Equal("", Error(umd, "SerialID"));
            Assert.Equal("", Error(umd, "PortName"));
            Assert.Equal("Display device cannot exceed 3 section(s)", Error(umd, "Section"));
        }

        [Fact]
        public void GpiInputNumbersStartFromOneAndNamesAndNumbersAreUnique()
        {
            // GPI input rows are keyed by this device's name, so the device has to exist before
            // they are added.
            Parallel4211Device device = program.AddRow<Parallel4211Device>(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES);
            program.SetCell(device, "Name", "VT PAR IN");
            GPIInputDefinition first = program.AddRow<GPIInputDefinition>(TableType.GPI_INPUT_DEFINITIONS, "VT PAR IN");
            program.SetCell(first, "Name", "VT GPI A");
            // A value of "0" and a non-numeric value like "one" both give the same start-from-1
            // message.
            program.SetCell(first, "Value", "0");
            Assert.Equal("Input # for GPI input definition must be a number starting from 1", Error(first, "Value"));
            program.SetCell(first, "Value", "one");
            Assert.Equal("Input # for GPI input definition must be a number starting from 1", Error(first, "Value"));
            program.SetCell(first, "Value", "1");
            Assert.Equal("", Error(first, "Value"));

            GPIInputDefinition second = program.AddRow<GPIInputDefinition>(TableType.GPI_INPUT_DEFINITIONS, "VT PAR IN");
            program.SetCell(second, "Name", "VT GPI A");
            // An unset input number gives a different message from an invalid one.
            Assert.Equal("No input # specified for GPI input definition", Error(second, "Value"));
            program.SetCell(second, "Value", "1");
            // Once both rows share a name and the number 1, each row is flagged on both columns.
            foreach (GPIInputDefinition input in new[] { first, second })
            {
                Assert.StartsWith("Duplicate GPI input definition name", Error(input, "Name"));
                Assert.StartsWith("Duplicate GPI input number", Error(input, "Value"));
            }
        }

        [Fact]
        public void InterfaceDevicesNeedANumericSizeASerialAValidIpAndATxiType()
        {
            Parallel4211Device par = program.AddRow<Parallel4211Device>(TableType.MODEL_4211_PARALLEL_INTERFACE_DEVICES);
            program.SetCell(par, "Name", "VT PAR S");
            Assert.Equal("No port assigned to parallel interface device", Error(par, "PortName"));
            // Size is a string property, so non-numeric text is stored and then flagged instead of
            // being rejected.
            program.SetCell(par, "Size", "big");
            Assert.Equal("Numeric value expected", Error(par, "Size"));

            RCPDevice rcp = program.AddRow<RCPDevice>(TableType.RCP_DEVICES);
            program.SetCell(rcp, "Name", "VT RCP S");
            Assert.Equal("Serial # for control panel has not been specified", Error(rcp, "Serial"));
            Assert.Equal("No port assigned to control panel", Error(rcp, "PortName"));

            Parallel4212Device txi = program.AddRow<Parallel4212Device>(TableType.TXI_PARALLEL_INTERFACE_DEVICES);
            program.SetCell(txi, "Name", "VT TXI S");
            // The first octet, 300, is above 255, so the address is invalid. The TXI type has not
            // been set, so it is flagged too.
            program.SetCell(txi, "ParallelIPAddress", "300.1.1.1");
            Assert.Equal("IP address is invalid", Error(txi, "ParallelIPAddress"));
            Assert.Equal("Type of TXI-Series device not specified", Error(txi, "ParallelTXIType"));
            program.SetCell(txi, "ParallelIPAddress", "127.0.0.1");
            Assert.Equal("", Error(txi, "ParallelIPAddress"));

            // Only the first device's Name cell is checked after the second one takes the same
            // name.
            Parallel4212Device twin = program.AddRow<Parallel4212Device>(TableType.TXI_PARALLEL_INTERFACE_DEVICES);
            program.SetCell(twin, "Name", "VT TXI S");
            Assert.StartsWith("Duplicate parallel interface device name", Error(txi, "Name"));
        }

        [Fact]
        public void GpiOutputNameIsUniqueAcrossTheUnitsOfOnePortlessOrSharedTsi()
        {
            // All three units in the session hold an output named "OUT 1" at address 1, and PAR V3
            // has no port.
            OpenSession();
            // Navigating shows the PAR V1 output grid, which Grid needs to find the row.
            form.NavigateToTable(TableType.GPI_OUTPUTS, "PAR V1");
            // Row 0 is the "OUT 1" entry that the session loaded for PAR V1.
            GPIOutput output = (GPIOutput)form.GetTableDatasource(TableType.GPI_OUTPUTS, "PAR V1")[0];
            // Changing the address re-checks the row, and the expected message names unit PAR V2
            // as holding the same name.
            program.SetCell(output, "Address", "2");
            Assert.Equal("Duplicate GPI output name for row index 0 found in GPI output unit PAR V2", Error(output, "Name"));

            GPIOutput second = program.AddRow<GPIOutput>(TableType.GPI_OUTPUTS, "PAR V1");
            program.SetCell(second, "Name", "OUT 2");
            program.SetCell(second, "Address", "2");
            // The new row is index 1 and the loaded row is index 0, both at address 2. Each cell
            // reports the pair as "1 and 0".
            Assert.Equal("Duplicate address for row index 1 and 0", Error(second, "Address"));
            Assert.Equal("Duplicate address for row index 1 and 0", Error(output, "Address"));
        }

        [Fact]
        public void RouterInputsCheckNameLengthAndDroppedInputReferences()
        {
            OpenSession();
            // Router I/O tables are keyed as device name plus the level in brackets, here RTRV
            // level V.
            ResourceItemIO input = (ResourceItemIO)form.GetTableDatasource(TableType.RESOURCE_IO_ITEMS, "RTRV[V]")[0];
            form.NavigateToTable(TableType.RESOURCE_IO_ITEMS, "RTRV[V]");
            // 41 characters is one more than the 40-character limit.
            program.SetCell(input, "Name", new string('I', 41));
            Assert.Equal("Input name cannot exceed 40 characters", Error(input, "Name"));

            program.SetCell(input, "Name", "IN 1");
            // With the "Short Name" redirect style, the ShortName cell is checked as a {Device
            // Name}::{Input} reference.
            program.SetCell(input, "RedirectStyle", "Short Name");
            program.SetCell(input, "ShortName", "NOWHERE");
            Assert.Equal("Invalid drag-and-dropped input.  Required format: {Device Name}::{Input}", Error(input, "ShortName"));
            // The text has the right format, but device NOPE is not defined, so the second message
            // applies.
            program.SetCell(input, "ShortName", "NOPE::IN 7");
            Assert.Equal("Invalid drag-and-dropped input.  Resource device NOPE has not been defined", Error(input, "ShortName"));
            // RTRV is defined in the session, so the reference passes and no error appears on
            // ShortName or Name.
            program.SetCell(input, "ShortName", "RTRV::IN 7");
            Assert.Equal("", Error(input, "ShortName"));
            Assert.Equal("", Error(input, "Name"));

            // the router numbers its inputs, so "007" is input 7
            program.SetCell(input, "Name", "007");
            // Row 1 of this table holds "7", so the collision is reported between rows 1 and 0.
            Assert.Equal("Duplicate resource IO name was found for row index 1 and 0", Error(input, "Name"));
        }

        [Fact]
        public void TallyAreaHoldsAtMostEightDifferentTallyTypes()
        {
            TallyArea area = program.AddRow<TallyArea>(TableType.SINGLE_CR_TALLY_AREA_LIST);
            program.SetCell(area, "Name", "VT AREA");
            // Opening the area's table makes its grid current, which the Insert > Row menu command
            // acts on.
            form.NavigateToTable(TableType.LEGACY_TALLY_AREAS, "VT AREA");
            ProgramFixture.Pump(600);
            // This is the live data source, so rows added through the menu appear in it.
            IList rows = form.GetTableDatasource(TableType.LEGACY_TALLY_AREAS, "VT AREA");
            TallyAreaEntry[] entries = new TallyAreaEntry[9];
            for (int i = 0; i < entries.Length; i++)
            {
                // Each click is expected to append a row at index i, which is then read back and
                // given its own type name.
                program.ClickMenu("Insert", "Row");
                entries[i] = (TallyAreaEntry)rows[i];
                program.SetCell(entries[i], "TallyTypeName", "T" + i);
            }
            // Names T0 to T8 are nine different types, so the ninth row (index 8) goes over the
            // limit of 8 while the eighth row does not.
            Assert.Equal("Cannot exceed maximum 8 tally types", Error(entries[8], "TallyTypeName"));
            Assert.Equal("", Error(entries[7], "TallyTypeName"));

            // Renaming T8 to T0 makes rows 0 and 8 share a type name, and the first row is then
            // flagged.
            program.SetCell(entries[8], "TallyTypeName", "T0");
            Assert.StartsWith("Duplicate tally type name", Error(entries[0], "TallyTypeName"));
        }

        [Fact]
        public void TallyMapInputUsesAnOutputDeviceTypeOnce()
        {
            TallyMap map = program.AddRow<TallyMap>(TableType.TALLY_MAPS);
            program.SetCell(map, "Name", "VT MAP");
            TallyMapInput first = program.AddRow<TallyMapInput>(TableType.TALLY_MAP_INPUTS, "VT MAP");
            program.SetCell(first, "Name", "VT CAM");
            program.SetCell(first, "OutputDeviceType", "UMD");
            TallyMapInput second = program.AddRow<TallyMapInput>(TableType.TALLY_MAP_INPUTS, "VT MAP");
            // Both inputs share a name, but UMD and GPI differ, so this on its own gives no error.
            program.SetCell(second, "Name", "VT CAM");
            program.SetCell(second, "OutputDeviceType", "GPI");
            Assert.Equal("", Error(second, "OutputDeviceType"));

            program.SetCell(second, "OutputDeviceType", "UMD");
            // With both rows on UMD, each cell reports the pair as rows 1 and 0.
            Assert.Equal("Duplicate output device types for row index 1 and 0", Error(first, "OutputDeviceType"));
            Assert.Equal("Duplicate output device types for row index 1 and 0", Error(second, "OutputDeviceType"));
        }

        [Fact]
        public void PortPanelFieldsArePinkWhileInvalidAndWhiteOnceValid()
        {
            PortDevice port = program.AddRow<PortDevice>(TableType.UMD_PORTS);
            program.SetCell(port, "Name", "VT PANEL PORT");
            DataGridView grid = Grid(port);
            // Selecting a cell in the first visible column of the port's row brings up the
            // configuration panel for that port.
            grid.CurrentCell = grid[grid.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index, ((IList)grid.DataSource).IndexOf(port)];
            ProgramFixture.Pump(20);

            // These private form controls are fetched by field name through the Field helper.
            Control ip = Field<Control>("portIP1"), portNumber = Field<Control>("portPortNum1"), com = Field<Control>("portPrimaryCOM");
            Assert.True(Field<Control>("portConfigurationPanel").Visible);
            // An empty COM field is shown in pink as invalid, and a valid entry returns it to the
            // normal window color.
            Assert.Equal(Color.Pink, com.BackColor);
            com.Text = "COM1";
            Assert.Equal(SystemColors.Window, com.BackColor);

            ip.Text = "300.1.1.1";
            Assert.Equal(Color.Pink, ip.BackColor);
            ip.Text = "127.0.0.1";
            Assert.Equal(SystemColors.Window, ip.BackColor);
            // A non-numeric port number turns the IP field pink as well as the port field, even
            // though the IP text is valid.
            portNumber.Text = "port";
            Assert.Equal(Color.Pink, ip.BackColor);
            Assert.Equal(Color.Pink, portNumber.BackColor);
            portNumber.Text = "4000";
            Assert.Equal(SystemColors.Window, portNumber.BackColor);
            // Once the fields are valid, their text is written back to the PortDevice properties.
            Assert.Equal("127.0.0.1", port.PrimaryIPOctets);
            Assert.Equal("COM1", port.PrimaryCOMPort);
        }

        #endregion

        #region Helpers

        private void OpenSession()
        {
            // The file name is fixed, so every call overwrites the same temporary file with
            // SessionXml.
            string file = Path.Combine(Path.GetTempPath(), "validation-test.tc2");
            File.WriteAllText(file, SessionXml);
            // SetupSession must return true for the session to count as loaded.
            Assert.True(form.SetupSession(file));
            ProgramFixture.Pump(50);
        }

        private T Field<T>(string name)
        {
            // GetField returns null for an unknown or public-only name, and GetValue on null then
            // throws NullReferenceException.
            return (T)typeof(frmTallySystem).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private static DataGridView Grid(object entry)
        {
            // Searches the form's static grid list and skips null grids and grids without an IList
            // source. First throws InvalidOperationException when no grid holds the entry.
            return frmTallySystem.GetGridViewList().First(g => g != null && g.DataSource is IList && ((IList)g.DataSource).Contains(entry));
        }

        /// <summary>
        /// The error shown on the entry's cell in the column bound to the property.
        /// </summary>
        private static string Error(object entry, string property)
        {
            DataGridView grid = Grid(entry);
            // The column is matched on DataPropertyName, not on header text, and First throws if
            // no column is bound to the property.
            DataGridViewColumn column = grid.Columns.Cast<DataGridViewColumn>().First(c => c.DataPropertyName == property);
            // The row index is the entry's position in the grid's data source, so the grid rows
            // must follow the list order.
            return grid[column.Index, ((IList)grid.DataSource).IndexOf(entry)].ErrorText;
        }

        #endregion
    }
}
