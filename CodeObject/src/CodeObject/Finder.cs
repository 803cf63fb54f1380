// Missing vendor code (CodeObject), written for this build with only the members that parts 195, 200 and 201 use; not the
// vendor's own library.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeObject
{
    /// <summary>Finds objects related to an object of the tree.</summary>
    public static class Finder
    {
        /// <summary>The PLC device the stub is (or lies below); null when there is none.</summary>
        public static IMetaObjectStub GetPlcDeviceFrom(this IMetaObjectStub stub)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            for (IMetaObjectStub current = stub; current != null;
                 current = current.ParentObjectGuid == System.Guid.Empty ? null : objectManager.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid))
            {
                PELTELOR.ElreVia.Core.Device.IDeviceIdentification identification = current.GetDeviceIdentification();
                if (identification != null && Devicer.IsPlcType(identification.Type))
                    return current;
            }
            return null;
        }

        /// <summary>The identification of the PLC device the stub is (or lies below); null when there is none.</summary>
        public static PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetPlcDeviceIdentificationFrom(IMetaObjectStub stub)
        {
            return GetPlcDeviceFrom(stub).GetDeviceIdentification();
        }

        /// <summary>The stub of the project's active application; null when the project has none (or is null).</summary>
        public static IMetaObjectStub GetActiveApplication(PELTELOR.ElreVia.Core.IProject project)
        {
            if (project == null || project.ActiveApplication == System.Guid.Empty)
                return null;
            return Stubber.ToStub(project.Handle, project.ActiveApplication);
        }

        /// <summary>The stub of the active application of the project with the handle; null when none.</summary>
        public static IMetaObjectStub GetActiveApplication(int projectHandle)
        {
            PELTELOR.ElreVia.Core.IEngine engine = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>();
            return GetActiveApplication(engine.Projects.GetProjectByHandle(projectHandle));
        }

        /// <summary>The stub of the primary project's active application; null when none.</summary>
        public static IMetaObjectStub GetActiveApplication()
        {
            PELTELOR.ElreVia.Core.IEngine engine = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>();
            return GetActiveApplication(engine.Projects.PrimaryProject);
        }

        /// <summary>The devices below the PLC device, at any depth (the PLC itself not among them); empty for null.</summary>
        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> GetPlcDevicesFrom(IMetaObjectStub plcStub)
        {
            var devices = new System.Collections.Generic.List<IMetaObjectStub>();
            if (plcStub == null)
                return devices;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var pending = new System.Collections.Generic.Stack<IMetaObjectStub>();
            pending.Push(plcStub);
            while (pending.Count > 0)
            {
                IMetaObjectStub current = pending.Pop();
                foreach (System.Guid child in System.Linq.Enumerable.Reverse(current.SubObjectGuids))
                    pending.Push(objectManager.GetMetaObjectStub(current.ProjectHandle, child));
                if (current != plcStub && current.GetDeviceIdentification() != null)
                    devices.Add(current);
            }
            return devices;
        }

        /// <summary>The PLC devices of the primary project (none without a primary project).</summary>
        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> GetAllPlcsDevices()
        {
            PELTELOR.ElreVia.Core.IProject project = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().Projects.PrimaryProject;
            if (project == null)
                return new IMetaObjectStub[0];
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(
                System.Linq.Enumerable.Select(objectManager.GetAllObjects(project.Handle), guid => objectManager.GetMetaObjectStub(project.Handle, guid)),
                Devicer.IsPlcDevice));
        }
    }
}
