using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.ModbusEditor.Com;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.ModbusEditor.TCPMasterSlave;
using PelreLin.FenlaRex.ModbusEditor.TCPSlave;
using Xunit;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    /// <summary>Jobs: the device editor pages of the serial (COM) and TCP Modbus devices.</summary>
    public class EditorTests
    {
        static readonly Guid COM_PAGE_V2 = new Guid("{7674BB94-4E53-423F-A2AA-F083BA7D112C}");

        [Fact]
        public void ComAdapter_GetsTheModbusEditorWithItsGeneralPage_WhoseViewModelWritesTheSerialSettings()
        {
            var project = new ModbusProject("AX-3 standard");
            Guid adapter = project.Add(ModbusProject.ComAdapter, "COM");

            var (editor, context) = project.OpenEditor(adapter, 2);
            Assert.IsType<ConnectorEditor>(editor);
            Assert.Equal(2, editor.ConnectorId);
            Assert.True(EditorConfigData.Instance.GetMatchInfo(project.Read(adapter), out IDeviceMatchInfo match));
            Assert.Equal(new[] { COM_PAGE_V2 }, match.PageGuidList);

            var vm = new ComConfigVMV2(context);
            vm.Initialize();
            vm.Reload();
            Assert.Equal(new[] { "RS-485", "RS-232" }, vm.PortTypeItems);
            Assert.Equal("RS-485", vm.SelectPortType);
            Assert.Equal("19200", vm.SelectBaudRate);

            vm.SelectPortType = "RS-232";
            vm.SelectBaudRate = "115200";
            Assert.Equal("0", project.Value(adapter, 2, 1));
            Assert.Equal("3", project.Value(adapter, 2, 4));
            Assert.Equal(new ushort[] { 0 }, vm.PortIdItems.Select(item => item.Id));
        }
    
        [Fact]
        public void TcpSlaveAndStandaloneTcpSlave_GetTheirPages_WhoseViewModelsWriteTheirSettings()
        {
            var project = new ModbusProject();
            Guid master = project.Add(ModbusProject.TcpMaster, "TCP master");
            Guid slave = project.Add(ModbusProject.TcpSlave, "Remote slave", master);

            var (editor, context) = project.OpenEditor(slave, 1);
            Assert.IsType<ConnectorEditor>(editor);
            Assert.True(EditorConfigData.Instance.GetMatchInfo(project.Read(slave), out IDeviceMatchInfo match));
            Assert.Equal(3, match.PageGuidList.Count);
            var vm = new TCPMasterSlaveVM(context);
            vm.Reload();
            Assert.Equal("192,168,1,10", vm.IPAddressControl.AddressText);
            Assert.Equal(ModbusProject.STANDARD_DEVICE, vm.SelectDeviceType);
            vm.IPAddressControl.AddressText = "10,0,0,5";
            vm.SlaveAddress = 7;
            Assert.Equal("[10,0,0,5]", project.Value(slave, 1, 102));
            Assert.Equal("7", project.Value(slave, 1, 100));

            Guid standalone = project.Add(ModbusProject.TcpSlaveStandalone, "TCP slave");
            var (_, standaloneContext) = project.OpenEditor(standalone, 2);
            var standaloneVm = new TCPSlaveConfigVM(standaloneContext);
            standaloneVm.Initialize();
            Assert.Equal((ushort)502, standaloneVm.TCPPort);
            Assert.Equal(100u, standaloneVm.QWRegQuantity);
            standaloneVm.StationID = 5;
            standaloneVm.QWRegQuantity = 50;
            Assert.Equal("5", project.Value(standalone, 2, 1001));
            Assert.Equal("50", project.Connector(standalone, 2).HostParameterSet.GetParameter(2000).SubElements["HoldingRegQWQuantity"].Value);
        }
    }
}
