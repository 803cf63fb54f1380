using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;
using StandInOnlineManager = PELTELOR.ElreVia.StandIn.OnlineManager;

namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/; the hub (019) hands the UI-ready event to the part's patcher, which patches
    /// the device communication editor's page and dialog.
    /// </summary>
    public class ShowIPMACAddressPatchTests
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        /// <summary>The editor of the controller the page belongs to.</summary>
        class Editor : IDeviceCommunicationEditor
        {
            readonly IDeviceObject _device;
            internal Editor(IDeviceObject device) { _device = device; }
            public event EventHandler ActivePathChanged { add { } remove { } }
            public IDeviceObject GetDeviceObject(bool bToModify) => _device;
        }

        [Fact]
        public void ChoosingTheControllerShowsItsIPAndMACAddressAndFirmware()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            int nProject = SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary).Handle;
            IObject plc = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { "4096", "1001 0001", "1.0.0.0" });
            Guid plcGuid = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), plc, "PLC", -1);
            // Interface 1 answers with its IP address (hex, lowest byte first), mask, gateway, ..., MAC and firmware.
            var controller = new Controller(cmd => cmd == "PlcCmdGetIpInformation 1" ? "0A01A8C0:00FFFFFF:0101A8C0:0:0:0:0:0:665544332211:01020304" : string.Empty);
            ((StandInOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>()).AttachOnlineDevice(plcGuid, controller);
            var page = new SimpleComPage(new Editor((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(nProject, plcGuid).Object));
            var found = new OnlineDeviceEventArgs(null, "PLC_1");
            foreach (string stItem in new[] { "Device name", "Vendor", "Device type", "Device ID", "Version", "Serial number" })
                found.Descriptions.Add(Tuple.Create(stItem, "?"));
            page.AddPlc(found);

            page.SelectedPlcIndex = 0;

            Assert.Equal(new[] { "Device name: ?", "Vendor: ?", "IP address: 192.168.1.10", "MAC address: 11:22:33:44:55:66", "Firmware version: 1.2.3.4", "Device type: ?" },
                new ArraySegment<string>(page.DescriptionLines, 0, 6));
            Assert.False(controller.Connected);
        }
    }
}
