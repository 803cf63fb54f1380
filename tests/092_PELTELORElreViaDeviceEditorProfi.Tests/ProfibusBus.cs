using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;

namespace ProfibusTests
{
    /// <summary>
    /// A project of the test (the primary one): a controller at the top, reached online through the test's PROFIBUS
    /// controller, a PROFIBUS master below it and a DP slave (station address 5) below the master. Closed when disposed.
    /// </summary>
    public sealed class ProfibusBus : IDisposable
    {
        readonly PELTELOR.ElreVia.Core.IProject _project;

        public ProfibusBus()
        {
            string folder = Host.Folder;
            _project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(folder, Guid.NewGuid().ToString("N") + ".project"), true);
            ControllerGuid = SystemInstances.ObjectMgr.AddObject(Handle, Guid.Empty, Guid.NewGuid(), new TestDevice(0, ConnectorRole.Parent), "PLC", -1);
            Master = new TestDevice(ModuleType.PROFIBUS, ConnectorRole.Parent);
            MasterGuid = SystemInstances.ObjectMgr.AddObject(Handle, ControllerGuid, Guid.NewGuid(), Master, "Master", -1);
            Slave = AddSlave("Slave", "5");
            ((OnlineManager)SystemInstances.OnlineMgr).AttachOnlineDevice(ControllerGuid, Controller);
        }

        public int Handle => _project.Handle;
        public Guid ControllerGuid { get; }
        public Guid MasterGuid { get; }
        public TestDevice Master { get; }
        public TestDevice Slave { get; }
        public ProfibusController Controller { get; } = new ProfibusController();

        /// <summary>Adds a DP slave below the master with the station address (none for null).</summary>
        public TestDevice AddSlave(string name, string stationAddress)
        {
            var slave = new TestDevice(33, ConnectorRole.Child);
            if (stationAddress != null)
                ((TestParameterSet)slave.Connector.HostParameterSet).Add(new TestParameter { Id = 1, Value = stationAddress });
            SystemInstances.ObjectMgr.AddObject(Handle, MasterGuid, Guid.NewGuid(), slave, name, -1);
            return slave;
        }

        /// <summary>A frame of the DP-V1 communication schema.</summary>
        public static string Dpv1(string request) => "<FDT xmlns=\"x-schema:FDTProfibusDPV1CommunicationSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">" + request + "</FDT>";

        public void Dispose()
        {
            _project.Close();
        }
    }
}
