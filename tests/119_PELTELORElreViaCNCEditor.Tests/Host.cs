using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CNCEditor.Tests
{
    /// <summary>The stand-in host started from the test bin/, with a new primary project per test.</summary>
    internal sealed class Host : IDisposable
    {
        internal static readonly Guid CNC_OBJECT_FACTORY = new Guid("{D0395884-BF1B-498b-A8B1-B6216B403120}");
        internal static readonly Guid CNC_SETTINGS_FACTORY = new Guid("{C204A96C-36A6-4671-B42C-6B6B61445EEF}");
        static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        static Host()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        public Host()
        {
            if (SystemInstances.Engine.Frame == null)
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(MAIN_FRAME);
            Project = SystemInstances.Engine.Projects.CreateProject("119test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
        }

        public int Project { get; }

        public IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        public void Dispose()
        {
            SystemInstances.Engine.Frame.ActiveView = null;
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }

        /// <summary>Creates an object with the factory of that type guid, as the host's "add object" does, and adds it below the parent.</summary>
        public Guid AddWithFactory(Guid factoryGuid, Guid parent, string stName)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(factoryGuid);
            Guid guid = Guid.NewGuid();
            ObjectMgr.AddObject(Project, parent, guid, factory.Create(new string[0]), stName, -1);
            factory.ObjectCreated(Project, guid);
            return guid;
        }

        public IMetaObject Read(Guid guid) => ObjectMgr.GetObjectToRead(Project, guid);
    }
}
