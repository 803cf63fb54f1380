using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.ConfigControls;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>A project with a controller "plc" and the devices "drive-a", "drive-b", their ports declared in their connectors.</summary>
    sealed class Line : IDisposable
    {
        internal const string PortType = "local:TPortConfig";
        public readonly PELTELOR.ElreVia.Core.IProject Project = Host.NewProject();
        public readonly Guid Plc, DriveA, DriveB;

        public Line()
        {
            int n = Project.Handle;
            Plc = Host.AddController(n, "PLC", "plc");
            Host.AddParameter(n, Plc, 80, 256, "IPAddress", ChannelType.None, "std:STRING", "192.168.0.1");
            AddPorts(Plc, 80, 2);
            DriveA = Host.AddDevice(n, Plc, "DriveA", "drive-a");
            Host.AddParameter(n, DriveA, 81, 256, "IPAddress", ChannelType.None, "std:STRING", "192.168.0.10");
            AddPorts(DriveA, 81, 2);
            DriveB = Host.AddDevice(n, Plc, "DriveB", "drive-b");
            AddPorts(DriveB, 81, 1);
        }

        void AddPorts(Guid device, int moduleType, int count)
        {
            for (int port = 1; port <= count; port++)
                Host.AddParameter(Project.Handle, device, moduleType, 0x18000 + port, "Port" + port, ChannelType.None, PortType);
        }

        /// <summary>The configured peer of the port: "station.port".</summary>
        public string Peer(Guid device, int port)
        {
            IParameter parameter = Connector(device).HostParameterSet.GetParameter(0x18000 + port);
            return parameter.SubElements["PeerStationName"].Value + "." + parameter.SubElements["PeerPortNr"].Value;
        }

        public IConnector Connector(Guid device) => ((IDeviceObject)Host.ObjectMgr.GetObjectToRead(Project.Handle, device).Object)
            .Connectors.Cast<IConnector>().First(c => c.ModuleType == 80 || c.ModuleType == 81);

        public void Dispose() => Project.Close();
    }

    [Collection("Program")]
    public class PortTests
    {
        /// <summary>
        /// The host's device editor opens a PROFINET device with the identification and device options pages: the station
        /// name edited on the first is saved into the device; a port's peer chosen on the second is written at once.
        /// </summary>
        [Fact]
        public void TheDeviceEditorShowsIdentificationAndPortsAndWritesTheirEdits()
        {
            using (var line = new Line())
            using (var view = new DeviceEditorView())
            {
                view.SetObject(line.Project.Handle, line.DriveA);
                view.SelectEditorTab(PELTELOR.ElreVia.ProfinetIO.Strings.PNIOIdentificationPage_Name);
                Control identification = view.GetActiveEditorPage().Control;
                TextBox stationName = Host.FindAll<TextBox>(identification).Single(t => t.Name == "_tbStationName");
                Assert.Equal("drive-a", stationName.Text);

                stationName.Text = "drive-x";
                view.Save(true);
                Assert.Equal("drive-x", line.Connector(line.DriveA).HostParameterSet.GetParameter(130).Value);

                view.SelectEditorTab(PELTELOR.ElreVia.ProfinetIO.Strings.PNIOSlaveOptionsPage_Name);
                var ports = Host.FindAll<PortConfigControl>(view.GetActiveEditorPage().Control).ToList();
                Assert.Equal(2, ports.Count);
                ComboBox station = Host.FindAll<ComboBox>(ports[1]).Single(c => c.Name == "_PeerStationComboBox");
                Assert.Equal(new[] { "", "plc", "drive-b" }, station.Items.Cast<object>().Select(station.GetItemText));
                station.SelectedIndex = 2;
                ComboBox port = Host.FindAll<ComboBox>(ports[1]).Single(c => c.Name == "_PortComboBox");
                Assert.Equal(new[] { "port-001" }, port.Items.Cast<object>().Select(port.GetItemText));
                port.SelectedIndex = 0;

                Assert.Equal("drive-b.1", line.Peer(line.DriveA, 2));
            }
        }

        /// <summary>
        /// The parameters page offers the RT classes and send clocks the device's GSDML access point names (a GSDML file the
        /// test writes into the plug-in's GSDML folder); the send clock chosen is saved into the device's parameters.
        /// </summary>
        [Fact]
        public void TheParametersPageOffersTheTimingOfTheDevicesGsdmlAndSavesTheChoice()
        {
            string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "gsdml026-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "device.xml"), @"<ISO15745Profile xmlns=""http://www.profibus.com/GSDML/2003/11/DeviceProfile"">
  <ProfileBody><DeviceIdentity VendorID=""0x002A"" DeviceID=""0x0101"" /><ApplicationProcess><DeviceAccessPointList>
    <DeviceAccessPointItem ID=""DAP1"" PNIO_Version=""V2.4"">
      <SystemDefinedSubmoduleList><InterfaceSubmoduleItem SupportedRT_Classes=""RT_CLASS_1;RT_CLASS_3"">
        <ApplicationRelations><TimingProperties SendClock=""8 16 32"" ReductionRatio=""1 2 4 8 16 32"" /></ApplicationRelations>
      </InterfaceSubmoduleItem></SystemDefinedSubmoduleList>
    </DeviceAccessPointItem>
  </DeviceAccessPointList></ApplicationProcess></ProfileBody>
</ISO15745Profile>");
            string before = PELTELOR.ElreVia.ProfinetIO.ProfinetCustomization.GsdmlFolder;
            PELTELOR.ElreVia.ProfinetIO.ProfinetCustomization.GsdmlFolder = folder;
            using (var line = new Line())
            using (var view = new DeviceEditorView())
            {
                try
                {
                    Guid device = Host.Add(line.Project.Handle, line.Plc, "81", "0x002A_0x0101_DAP1", "Drive");
                    view.SetObject(line.Project.Handle, device);
                    view.SelectEditorTab(PELTELOR.ElreVia.ProfinetIO.Strings.PNIOParametersPage_Name);
                    Control page = view.GetActiveEditorPage().Control;
                    ComboBox rtClass = Host.FindAll<ComboBox>(page).Single(c => c.Name == "_comboRTClass");
                    ComboBox sendClock = Host.FindAll<ComboBox>(page).Single(c => c.Name == "_comboSendClock");
                    Assert.Equal(new[] { "RT Class 1", "RT Class 3" }, rtClass.Items.Cast<object>().Select(rtClass.GetItemText));
                    Assert.Equal(new[] { 8u, 16u, 32u }, sendClock.Items.Cast<System.Collections.Generic.KeyValuePair<string, uint>>().Select(p => p.Value));

                    sendClock.SelectedIndex = 1;
                    view.Save(true);
                    IParameter parameters = line.Connector(device).HostParameterSet.GetParameter(1024);
                    Assert.Equal("16", parameters.SubElements["SendClock"].Value);
                    Assert.Equal("1", parameters.SubElements["RTClass"].Value);
                }
                finally
                {
                    PELTELOR.ElreVia.ProfinetIO.ProfinetCustomization.GsdmlFolder = before;
                    System.IO.Directory.Delete(folder, true);
                }
            }
        }

        static string Error(Control page, Control control)
        {
            var provider = (ErrorProvider)page.GetType().GetField(page is PELTELOR.ElreVia.ProfinetIO.PNIODeviceIdentificationPage ? "errorProvider1" : "errorProvider",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(page);
            return provider.GetError(control);
        }

        /// <summary>
        /// The controller's editor shows the system redundancy page: the redundant station's name is saved into the
        /// controller, a name a device has already is flagged, and the ports of the redundant station are offered.
        /// </summary>
        [Fact]
        public void TheControllersRedundancyPageSavesTheRedundantNameAndFlagsAClash()
        {
            using (var line = new Line())
            using (var view = new DeviceEditorView())
            {
                view.SetObject(line.Project.Handle, line.Plc);
                view.SelectEditorTab("System Redundancy");
                Control page = view.GetActiveEditorPage().Control;
                TextBox name = Host.FindAll<TextBox>(page).Single(t => t.Name == "_tbStationName");
                Assert.Equal(2, Host.FindAll<PortConfigControl>(page).Count());

                name.Text = "drive-a";
                Assert.Contains("DriveA", Error(page, name));

                name.Text = "plc-b";
                Assert.Equal("", Error(page, name));
                view.Save(true);
                Assert.Equal("plc-b", line.Connector(line.Plc).HostParameterSet.GetParameter(131).Value);
            }
        }

        /// <summary>The controller's editor shows its identification page too: its station name, and the devices' address range saved.</summary>
        [Fact]
        public void TheControllersIdentificationPageShowsItsNameAndSavesTheDevicesAddressRange()
        {
            using (var line = new Line())
            using (var view = new DeviceEditorView())
            {
                view.SetObject(line.Project.Handle, line.Plc);
                view.SelectEditorTab(PELTELOR.ElreVia.ProfinetIO.Strings.PNIOMasterParametersPage);
                Control page = view.GetActiveEditorPage().Control;
                Assert.Equal("plc", Host.FindAll<TextBox>(page).Single(t => t.Name == "_tbStationName").Text);

                Host.FindAll<PELTELOR.ElreVia.Controls.Controls.IPAddressControl>(page).Single(c => c.Name == "_FirstIPAddressControl").AddressBytes = new byte[] { 192, 168, 0, 100 };
                view.Save(true);
                Assert.Equal("192.168.0.100", line.Connector(line.Plc).HostParameterSet.GetParameter(384).Value);
            }
        }

        /// <summary>The identification page flags an IP address another device has and a gateway outside the address's subnet.</summary>
        [Fact]
        public void TheIdentificationPageFlagsADuplicateAddressAndAGatewayOutsideTheSubnet()
        {
            using (var line = new Line())
            using (var view = new DeviceEditorView())
            {
                view.SetObject(line.Project.Handle, line.DriveB);
                view.SelectEditorTab(PELTELOR.ElreVia.ProfinetIO.Strings.PNIOIdentificationPage_Name);
                Control page = view.GetActiveEditorPage().Control;
                var address = Host.FindAll<PELTELOR.ElreVia.Controls.Controls.IPAddressControl>(page).Single(c => c.Name == "_ipAdrCtrlAddress");
                var mask = Host.FindAll<PELTELOR.ElreVia.Controls.Controls.IPAddressControl>(page).Single(c => c.Name == "_ipAdrCtrlSubnetMask");
                var gateway = Host.FindAll<PELTELOR.ElreVia.Controls.Controls.IPAddressControl>(page).Single(c => c.Name == "_ipAdrCtrlGateway");

                address.AddressBytes = new byte[] { 192, 168, 0, 10 };
                Assert.Contains("DriveA", Error(page, address));

                address.AddressBytes = new byte[] { 192, 168, 0, 11 };
                mask.AddressBytes = new byte[] { 255, 255, 255, 0 };
                gateway.AddressBytes = new byte[] { 192, 168, 1, 1 };
                Assert.Equal("", Error(page, address));
                Assert.NotEqual("", Error(page, gateway));
                gateway.AddressBytes = new byte[] { 192, 168, 0, 1 };
                Assert.Equal("", Error(page, gateway));
            }
        }

        /// <summary>The identification page shows a station name changed outside the editor (a parameter of the device it shows).</summary>
        [Fact]
        public void TheIdentificationPageShowsAStationNameChangedOutsideTheEditor()
        {
            using (var line = new Line())
            using (var view = new DeviceEditorView())
            {
                view.SetObject(line.Project.Handle, line.DriveA);
                view.SelectEditorTab(PELTELOR.ElreVia.ProfinetIO.Strings.PNIOIdentificationPage_Name);
                TextBox stationName = Host.FindAll<TextBox>(view.GetActiveEditorPage().Control).Single(t => t.Name == "_tbStationName");

                PELTELOR.ElreVia.Core.Objects.IMetaObject device = Host.ObjectMgr.GetObjectToModify(line.Project.Handle, line.DriveA);
                line.Connector(line.DriveA).HostParameterSet.GetParameter(130).Value = "drive-y";
                Host.ObjectMgr.SetObject(device, true, null);

                Assert.Equal("drive-y", stationName.Text);
            }
        }

        /// <summary>A port whose peer does not name it back is flagged at the port's peer station on the device options page.</summary>
        [Fact]
        public void ALinkThePeerDoesNotReturnIsFlaggedAtThePort()
        {
            using (var line = new Line())
            using (var view = new DeviceEditorView())
            {
                view.SetObject(line.Project.Handle, line.DriveA);
                view.SelectEditorTab(PELTELOR.ElreVia.ProfinetIO.Strings.PNIOSlaveOptionsPage_Name);
                Control page = view.GetActiveEditorPage().Control;
                PortConfigControl port1 = Host.FindAll<PortConfigControl>(page).First();
                ComboBox station = Host.FindAll<ComboBox>(port1).Single(c => c.Name == "_PeerStationComboBox");
                station.SelectedIndex = 2;
                Host.FindAll<ComboBox>(port1).Single(c => c.Name == "_PortComboBox").SelectedIndex = 0;
                Assert.Equal("drive-b.1", line.Peer(line.DriveA, 1));

                ((SlaveOptionsConfigControl)page).IsHidden = false; // shown: the page checks the links anew
                var provider = (ErrorProvider)typeof(PortConfigControl).GetField("errorProvider", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(port1);
                Assert.Contains("drive-b", provider.GetError(station));
            }
        }
    }
}
