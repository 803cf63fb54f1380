using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;

namespace CipTests
{
    /// <summary>
    /// A project of the test (the primary one): a controller at the top, an EtherNet/IP scanner below it and the adapters
    /// the test adds below the scanner (devices of type 101 with their connector of module type 101). Closed when disposed.
    /// </summary>
    public sealed class CipProject : IDisposable
    {
        readonly IProject _project;
        readonly Dictionary<string, TestDevice> _adapters = new Dictionary<string, TestDevice>();

        public CipProject()
        {
            Host.Start();
            _project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "cip022-" + Guid.NewGuid().ToString("N") + ".project"), true);
            Plc = SystemInstances.ObjectMgr.AddObject(Handle, Guid.Empty, Guid.NewGuid(), new TestDevice(0), "PLC", -1);
            Scanner = SystemInstances.ObjectMgr.AddObject(Handle, Plc, Guid.NewGuid(), new TestDevice(100), "Scanner", -1);
        }

        public int Handle => _project.Handle;
        public Guid Plc { get; }
        public Guid Scanner { get; }

        /// <summary>The adapter of the name below the scanner (added at the first call).</summary>
        public TestDevice Adapter(string name)
        {
            TestDevice adapter;
            if (!_adapters.TryGetValue(name, out adapter))
            {
                adapter = new TestDevice(101);
                SystemInstances.ObjectMgr.AddObject(Handle, Scanner, Guid.NewGuid(), adapter, name, -1);
                _adapters.Add(name, adapter);
            }
            return adapter;
        }

        public Guid AdapterGuid(string name) => Adapter(name).MetaObject.ObjectGuid;

        public void Dispose()
        {
            _project.Close();
        }
    }
}
