/*
 * Tests drive the main form's wizard pane through the Help > Wizards > Port Setup menu item, then
 * check the page label, the form title and the wizard entry's variables. Each step clicks a
 * control and pumps messages before asserting, so the pane has loaded the next page. Controls are
 * looked up by name on the fixture's form, which xUnit shares across the "Program" collection.
 * Each test ends by closing the wizard so the pane is collapsed again for the next test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace TallyConsoleApplication.Tests
{
    /// <summary>
    /// The wizard pane, through the wizard shipped in the Wizards folder (01-Port-Setup.nav).
    /// </summary>
    [Collection("Program")]
    public class WizardTests
    {
        private readonly ProgramFixture program;
        private readonly frmTallySystem form;

        public WizardTests(ProgramFixture program)
        {
            this.program = program;
            form = program.Form;
        }

        /// <summary>
        /// Takes the first control with this name among those FindControls yields; First throws if
        /// none matches.
        /// </summary>
        private T Find<T>(string name) where T : Control
        {
            return ProgramFixture.FindControls<T>(form).First(c => c.Name == name);
        }

        private ToolStripMenuItem WizardMenuItem()
        {
            // The Replace removes the mnemonic ampersand, so a menu text such as "&Help" still
            // matches.
            ToolStripMenuItem help = form.MainMenuStrip.Items.OfType<ToolStripMenuItem>().First(i => i.Text.Replace("&", "") == "Help");
            ToolStripMenuItem wizards = help.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "Wizards");
            return wizards.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "Port Setup");
        }

        private string PageNumber
        {
            get { return Find<Label>("wizPageNumLabel").Text; }
        }

        /// <summary>
        /// The Back button first, then the branch buttons.
        /// </summary>
        private List<Button> WizardButtons()
        {
            // Tests index this list by position: index 0 is Back and index 1 is the first branch.
            return Find<FlowLayoutPanel>("wizflowLayoutPanel").Controls.OfType<Button>().ToList();
        }

        private void CloseWizard()
        {
            ProgramFixture.ClickButton(Find<Panel>("wizardHeaderPanel"), "Close");
            // The pump lets the close take effect before callers check the split container.
            ProgramFixture.Pump(50);
        }

        [Fact]
        public void ShippedWizardWalksAlongItsBranchAndBack()
        {
            WizardMenuItem().PerformClick();
            ProgramFixture.Pump(100);
            Assert.False(Find<SplitContainer>("mainSplitContainer").Panel2Collapsed);
            Assert.Equal("01/02", PageNumber);
            Assert.Equal("TSI Systems", form.TitleText);
            List<Button> buttons = WizardButtons();
            // On the first page Back is disabled, and a count of 2 means exactly one branch
            // button.
            Assert.False(buttons[0].Enabled);
            Assert.Equal(2, buttons.Count);

            buttons[1].PerformClick();
            ProgramFixture.Pump(100);
            Assert.Equal("02/02", PageNumber);
            Assert.Equal("All Ports", form.TitleText);
            // Back is enabled once a page has been left.
            Assert.True(WizardButtons()[0].Enabled);

            WizardButtons()[0].PerformClick();
            ProgramFixture.Pump(100);
            Assert.Equal("01/02", PageNumber);
            Assert.Equal("TSI Systems", form.TitleText);

            CloseWizard();
            Assert.True(Find<SplitContainer>("mainSplitContainer").Panel2Collapsed);
        }

        [Fact]
        public void DefineVariableSelectsTheRowsItsConditionNamesAndThePageStepsThroughThem()
        {
            // One row of each type is added so the filters can be checked: UMD rows go into
            // $umdPorts, UMD and ROUTER rows into $ports, and the switcher row into neither.
            PortDevice umd = program.AddRow<PortDevice>(TableType.UMD_PORTS);
            program.SetCell(umd, "Name", "WIZ UMD PORT");
            program.SetCell(umd, "Type", PortDeviceType.UMD);
            PortDevice router = program.AddRow<PortDevice>(TableType.RTR_PORTS);
            program.SetCell(router, "Name", "WIZ RTR PORT");
            program.SetCell(router, "Type", PortDeviceType.ROUTER);
            PortDevice switcher = program.AddRow<PortDevice>(TableType.SWR_PORTS);
            program.SetCell(switcher, "Name", "WIZ SWR PORT");
            program.SetCell(switcher, "Type", PortDeviceType.SWITCHER);

            // The Tag is read before the click so that variables come from the same entry the pane
            // is using.
            WizardNavigation.WizardEntry wizard = (WizardNavigation.WizardEntry)WizardMenuItem().Tag;
            WizardMenuItem().PerformClick();
            ProgramFixture.Pump(100);
            WizardButtons()[1].PerformClick();
            ProgramFixture.Pump(100);

            List<string> umdPorts = (List<string>)wizard.GetVariable("$umdPorts").value;
            List<string> ports = (List<string>)wizard.GetVariable("$ports").value;
            Assert.Contains("WIZ UMD PORT", umdPorts);
            Assert.DoesNotContain("WIZ RTR PORT", umdPorts);
            // The count covers every UMD or ROUTER device in the table, including rows added by
            // other tests on the shared form.
            Assert.Equal(Tables.portDeviceList.Cast<PortDevice>().Count(p => p.Type == PortDeviceType.UMD || p.Type == PortDeviceType.ROUTER), ports.Count);
            Assert.Contains("WIZ RTR PORT", ports);
            Assert.DoesNotContain("WIZ SWR PORT", ports);
            Assert.True(Find<TreeView>("hardwareTree").Nodes["PortsNode"].IsExpanded);

            // While ports remain, the branch is an arrow back to the same page; Refresh shows the
            // same port again; after the last one the page's own branch is back.
            Refresh();
            Assert.Equal("02/02", PageNumber);
            // The loop clicks ports.Count - 1 times. With 3 ports it clicks the blank arrow twice
            // and ends on the last port, where the branch reads "Start".
            for (int i = 1; i < ports.Count; i++)
            {
                Assert.Equal("", WizardButtons()[1].Text);
                WizardButtons()[1].PerformClick();
                ProgramFixture.Pump(50);
            }
            Assert.Equal("Start", WizardButtons()[1].Text);
            CloseWizard();
        }

        [Fact]
        public void RefreshOnAPageMissingFromItsFileKeepsThePaneOpen()
        {
            WizardNavigation.WizardEntry wizard = (WizardNavigation.WizardEntry)WizardMenuItem().Tag;
            // The page name is not in the wizard's file, and the pane must stay open after
            // Refresh.
            form.ShowWizardPanel("Missing page", wizard.wizardHTMLFile, "noSuchPage");
            ProgramFixture.Pump(50);
            Refresh();
            Assert.False(Find<SplitContainer>("mainSplitContainer").Panel2Collapsed);
            CloseWizard();
        }

        private void Refresh()
        {
            ProgramFixture.ClickButton(Find<Panel>("wizardHeaderPanel"), "Refresh");
            ProgramFixture.Pump(50);
        }
    }
}
