using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Online;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>
    /// The online command "Scan for devices" on a PROFINET device of a project whose controller is logged in: its dialog
    /// lists the stations of the device's type, and copies the chosen one's identity into the device.
    /// </summary>
    [Collection("Program")]
    public class ScanTests
    {
        static readonly Guid SCAN_COMMAND = new Guid("{18E1EC9D-B571-4cfb-9E3D-D94DD05B3F7F}");

        sealed class Network : IDisposable
        {
            public readonly IProject Project = Host.NewProject();
            public readonly Guid Plc;
            public readonly Guid Device;
            public readonly ProfinetController Controller = new ProfinetController();
            public readonly RecordingMessageService Messages = new RecordingMessageService();

            public Network(bool loggedIn)
            {
                int n = Project.Handle;
                Plc = Host.AddController(n, "PLC");
                Host.AddParameter(n, Plc, 80, 256, "IPAddress", ChannelType.None, "std:STRING", "192.168.0.1");
                Host.AddParameter(n, Plc, 80, 386, "DefaultSubnetMask", ChannelType.None, "std:STRING", "255.255.255.0");
                Device = Host.Add(n, Plc, "81", "0x002A_0x0101_DAP1", "Drive");
                Host.AddParameter(n, Device, 81, 128, "VendorId", ChannelType.None, "std:UINT", "42");
                Host.AddParameter(n, Device, 81, 129, "DeviceId", ChannelType.None, "std:UINT", "16#0101");
                Host.AddParameter(n, Device, 81, 130, "StationName", ChannelType.None, "std:STRING", "drive-a");
                Controller.AddStation(42, 0x101, "drive-a", "192.168.0.10", "255.255.255.0");
                Controller.AddStation(42, 0x101, "drive-b", "192.168.0.20", "255.255.255.0");
                Controller.AddStation(42, 0x101, "drive-c", "10.0.0.5", "255.0.0.0");
                Controller.AddStation(7, 1, "other", "192.168.0.30", "255.255.255.0");
                ((OnlineManager)SystemInstances.OnlineMgr).AttachOnlineDevice(Plc, Controller);
                if (loggedIn)
                    Controller.Connect();
                ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
                Project.SelectedSVNodes = All(Host.ObjectMgr.GetProjectStructure(n).GetNodes().Cast<ISVNode>()).Where(s => s.ObjectGuid == Device).ToArray();
            }

            static IEnumerable<ISVNode> All(IEnumerable<ISVNode> nodes) => nodes.SelectMany(node => new[] { node }.Concat(All(node.Children)));

            public string Parameter(long id) => ((IDeviceObject)Host.ObjectMgr.GetObjectToRead(Project.Handle, Device).Object)
                .Connectors.Cast<IConnector>().First(c => c.ModuleType == 81).HostParameterSet.GetParameter(id).Value;

            public void Dispose() => Project.Close();
        }

        static IStandardCommand Command => (IStandardCommand)SystemInstances.Engine.CommandManager.GetCommand(SCAN_COMMAND);

        static List<string> StationNames(TreeTableView table) =>
            table.Nodes.Cast<TreeTableViewNode>().Select(node => (string)((ITreeTableNode)table.GetModelNode(node)).GetValue(ScanColumnIndex.StationName)).ToList();

        static Button ButtonOf(Form form, string text) => Host.FindAll<Button>(form).First(b => b.Text == text);

        [Fact]
        public void ScanListsTheStationsOfTheDevicesTypeAndCopiesTheChosenOneIntoTheProject()
        {
            using (var network = new Network(true))
            {
                Assert.True(Command.Enabled);
                Assert.True(Command.IsVisible(true));
                Assert.False(Command.IsVisible(false));
                List<string> listed = null, unused = null;
                using (DialogDriver.WhenOpen<DeviceScanForm>(form =>
                {
                    var table = Host.FindAll<TreeTableView>(form).Single();
                    listed = StationNames(table);
                    Host.FindAll<CheckBox>(form).Single().Checked = true;
                    unused = StationNames(table);
                    table.Nodes.Cast<TreeTableViewNode>().First(node => (string)((ITreeTableNode)table.GetModelNode(node)).GetValue(ScanColumnIndex.StationName) == "drive-b").Selected = true;
                    ButtonOf(form, "Copy to Project").PerformClick();
                }))
                {
                    Command.ExecuteBatch(new string[0]);
                }

                Assert.Equal(new[] { "drive-a", "drive-b", "drive-c" }, listed);
                Assert.Equal(new[] { "drive-b", "drive-c" }, unused);
                Assert.Equal("drive-b", network.Parameter(130));
                Assert.Equal("192.168.0.20", network.Parameter(256));
                Assert.Equal("255.255.255.0", network.Parameter(257));
                Assert.Empty(network.Messages.Messages);
            }
        }

        /// <summary>A station outside the controller's subnet is not copied (the dialog says so and stays open).</summary>
        [Fact]
        public void AStationOutsideTheControllersSubnetIsNotCopied()
        {
            using (var network = new Network(true))
            {
                bool stillOpen = false;
                using (DialogDriver.WhenOpen<DeviceScanForm>(form =>
                {
                    var table = Host.FindAll<TreeTableView>(form).Single();
                    table.Nodes.Cast<TreeTableViewNode>().First(node => (string)((ITreeTableNode)table.GetModelNode(node)).GetValue(ScanColumnIndex.StationName) == "drive-c").Selected = true;
                    ButtonOf(form, "Copy to Project").PerformClick();
                    stillOpen = form.Visible;
                }))
                {
                    Command.ExecuteBatch(new string[0]);
                }

                Assert.True(stillOpen);
                Assert.Equal("drive-a", network.Parameter(130));
                Assert.Equal(new[] { "error: The device is not in the subnet of the controller." }, network.Messages.Messages);
            }
        }

        /// <summary>Without a logged-in controller the scan reports the failed connection and the dialog closes.</summary>
        [Fact]
        public void WithoutALoggedInControllerTheScanFailsAndTheDialogCloses()
        {
            using (var network = new Network(false))
            {
                using (DialogDriver.WhenOpen<DeviceScanForm>(form => { }))
                {
                    Command.ExecuteBatch(new string[0]);
                }

                Assert.Single(network.Messages.Messages);
                Assert.StartsWith("error: The connection to the controller failed", network.Messages.Messages[0]);
                Assert.Equal("drive-a", network.Parameter(130));
            }
        }
    }
}
