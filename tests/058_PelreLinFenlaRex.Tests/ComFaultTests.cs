using System;
using System.Linq;
using PelreLin.FenlaRex.ModbusEditor.Com;
using PelreLin.FenlaRex.ModbusEditor.Common;
using Xunit;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>Rules of the serial adapters' settings (per controller series) that the page and the compile checks rest on.</summary>
    public class ComFaultTests
    {
        [Fact]
        public void AdapterUnderAX2_OffersTheParitiesOfTheDataBits_AndSevenDataBitsWithoutParityFailTheCompileCheck()
        {
            var project = new ModbusProject("AX-2");
            Guid adapter = project.Add(ModbusProject.ComAdapter, "COM");
            var vm = new ComConfigVMV2(project.OpenEditor(adapter, 2).Context);
            vm.Initialize();
            vm.Reload();

            vm.SelectDataBits = "7";
            Assert.Equal(new[] { "Odd", "Even" }, vm.ParityItems);
            Assert.Equal("Invalid parity, supported: Odd, Even", vm.ValidateParity("None"));

            project.Set(adapter, 2, 7, "0");
            var messages = Validators.Validate(project.Read(adapter), out bool valid);
            Assert.False(valid);
            Assert.Equal(new[] { "Modbus com port configured as 7 data bits with no parity" }, messages.Select(m => m.Text));
        }

        [Fact]
        public void AdapterUnderAX332_OnAPortIdItsPortTypeLacks_FailsTheCompileCheck()
        {
            var project = new ModbusProject("AX-332");
            Guid adapter = project.Add(ModbusProject.ComAdapter, "COM");

            var messages = Validators.Validate(project.Read(adapter), out bool valid);
            Assert.False(valid);
            Assert.Equal("Invalid port ID, supported: 2", Assert.Single(messages).Text);
            project.Set(adapter, 2, 2, "2");
            Validators.Validate(project.Read(adapter), out valid);
            Assert.True(valid);
        }

        [Fact]
        public void AdaptersUnderAX3_OnOnePortId_OrInRtuModeWithSevenDataBits_FailTheCompileCheck()
        {
            var project = new ModbusProject("AX-3 standard");
            Guid first = project.Add(ModbusProject.ComAdapter, "COM1");
            Guid second = project.Add(ModbusProject.ComAdapter, "COM2");
            project.Set(second, 2, 2, "1");
            project.Set(second, 2, 6, "0");

            var messages = Validators.Validate(project.Read(second), out bool valid);
            Assert.False(valid);
            Assert.Equal(new[] { "Com port duplicated with RS-485.", "Invalid Data Bits for Com Port: RTU mode needs 8 data bits" }, messages.Select(m => m.Text));
            Validators.Validate(project.Read(first), out valid);
            Assert.False(valid);
        }

        [Fact]
        public void TheGeneralPageIsShownForSerialAdaptersOnly()
        {
            var project = new ModbusProject("AX-3 standard");
            Guid adapter = project.Add(ModbusProject.ComAdapterV1, "COM");
            Guid master = project.Add(ModbusProject.ComMaster, "COM master");
            var factory = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<EditorPagesAppearanceFactory>(new Guid("{60ACF044-2182-4F30-9E1E-3B380196374D}"));

            Assert.Equal(100, factory.ShowEditor(project.Project.Handle, adapter, project.Connector(adapter, 2), null, out bool show));
            Assert.True(show);
            Assert.Equal(-1, factory.ShowEditor(project.Project.Handle, master, project.Connector(master, 2), null, out show));
        }
    }
}
