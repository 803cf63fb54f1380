using System;
using System.Linq;
using PELTELOR.ELREVIA.TopologyEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>The PROFINET model of the generic topology editor, got from the component model as the host gets it.</summary>
    [Collection("Program")]
    public class TopologyTests
    {
        static readonly Guid MODEL_PROVIDER = new Guid("{347E143C-8C14-4E88-9C64-941C399975D8}");

        static ITopologyModelProvider Provider() => ComponentManager.Singleton.CreateInstance<ITopologyModelProvider>(MODEL_PROVIDER);

        static string[] Links(ITopologyModel model) =>
            model.Connections.Where(c => c.SourceConnectorUri.Contains(".port-")).Select(c => c.SourceConnectorUri + ">" + c.DestConnectorUri).OrderBy(s => s).ToArray();

        /// <summary>
        /// The model of the configuration shows the stations with their ports and the configured links; a link drawn in the
        /// editor is written into both ports, and the ports that named either end before lose their link.
        /// </summary>
        [Fact]
        public void TheConfigurationsModelShowsTheLinksAndADrawnLinkIsWrittenIntoBothPorts()
        {
            using (var line = new Line())
            {
                ITopologyModelProvider provider = Provider();
                var root = Host.ObjectMgr.GetObjectToRead(line.Project.Handle, line.Plc);
                ITopologyModel model = provider.GetModel(root, TopologyOrigin.Config);
                Assert.Equal(new[] { "drive-a", "drive-b", "plc" }, model.Nodes.Select(n => n.Name).OrderBy(n => n));
                Assert.Equal(new[] { "drive-a.port-001", "drive-a.port-002" }, model.Nodes.Single(n => n.Name == "drive-a").TopologyConnectors.Select(c => c.Uri));
                Assert.Empty(Links(model));

                var updateable = (ITopologyUpdateable)provider;
                updateable.UpdateConnection(Connection("drive-a.port-001", "plc.port-002"));
                Assert.Equal("plc.2", line.Peer(line.DriveA, 1));
                Assert.Equal("drive-a.1", line.Peer(line.Plc, 2));
                Assert.Equal(new[] { "plc.port-002>drive-a.port-001" }, Links(provider.GetModel(root, TopologyOrigin.Config)));

                // drive-b takes the controller's port 2: the old peer of that port loses its link.
                updateable.UpdateConnection(Connection("drive-b.port-001", "plc.port-002"));
                Assert.Equal("drive-b.1", line.Peer(line.Plc, 2));
                Assert.Equal(".0", line.Peer(line.DriveA, 1));

                updateable.DeleteConnection(Connection("drive-b.port-001", "plc.port-002"));
                Assert.Equal(".0", line.Peer(line.DriveB, 1));
                Assert.Equal(".0", line.Peer(line.Plc, 2));
            }
        }

        static ITopologyConnection Connection(string source, string dest)
        {
            var connection = (ITopologyConnection)Activator.CreateInstance(typeof(PELTELOR.ElreVia.ProfinetIO.Strings).Assembly.GetType("PELTELOR.ElreVia.ProfinetIO.TopologyEditor.TopologyConnection"));
            connection.SourceConnectorUri = source;
            connection.DestConnectorUri = dest;
            return connection;
        }

        /// <summary>The model of a scan: the stations the logged-in controller reports, linked as their ports see each other.</summary>
        [Fact]
        public void TheOnlineModelShowsTheScannedStationsAndTheirLinks()
        {
            using (var line = new Line())
            {
                var controller = new ProfinetController();
                controller.AddStation(42, 1, "drive-a", "192.168.0.10", "255.255.255.0");
                controller.AddStation(42, 1, "drive-b", "192.168.0.11", "255.255.255.0");
                controller.Link("drive-a", 1, "plc", "port-001");
                controller.Link("drive-a", 2, "drive-b", "port-001");
                controller.Link("drive-b", 1, "drive-a", "port-002");
                ((OnlineManager)SystemInstances.OnlineMgr).AttachOnlineDevice(line.Plc, controller);
                controller.Connect();

                ITopologyModel model = Provider().GetModel(Host.ObjectMgr.GetObjectToRead(line.Project.Handle, line.Plc), TopologyOrigin.Online);

                Assert.Equal(new[] { "drive-a", "drive-b", "plc" }, model.Nodes.Select(n => n.Name).OrderBy(n => n));
                Assert.Equal(new[] { "drive-a.port-002>drive-b.port-001", "plc.port-001>drive-a.port-001" }, Links(model));
            }
        }
    }
}
