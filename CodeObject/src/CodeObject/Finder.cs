// Missing vendor code (CodeObject), written for this build with only the members that parts 013, 166, 195, 200 and 201 use; not the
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

        /// <summary>
        /// The stubs that lie below the same PLC device as the reference stub (none when the reference lies below no PLC
        /// device); written for 213's object-modification guard.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> WhereAreDescendantsFromPlc(
            this System.Collections.Generic.IEnumerable<IMetaObjectStub> stubs, IMetaObjectStub referenceStub)
        {
            IMetaObjectStub plc = referenceStub.GetPlcDeviceFrom();
            if (plc == null)
                return new IMetaObjectStub[0];
            return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Where(stubs, stub =>
            {
                IMetaObjectStub stubPlc = stub.GetPlcDeviceFrom();
                return stubPlc != null && stubPlc.ProjectHandle == plc.ProjectHandle && stubPlc.ObjectGuid == plc.ObjectGuid;
            }));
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

        /// <summary>The PLC device that holds the stub's object and every object below it (the device first); empty when there is none.</summary>
        public static System.Collections.Generic.IEnumerable<IMetaObjectStub> GetPlcObjectsFrom(IMetaObjectStub referenceStub)
        {
            var objects = new System.Collections.Generic.List<IMetaObjectStub>();
            IMetaObjectStub plc = referenceStub == null ? null : GetPlcDeviceFrom(referenceStub);
            if (plc == null)
                return objects;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var pending = new System.Collections.Generic.Stack<IMetaObjectStub>();
            pending.Push(plc);
            while (pending.Count > 0)
            {
                IMetaObjectStub current = pending.Pop();
                objects.Add(current);
                foreach (System.Guid child in System.Linq.Enumerable.Reverse(current.SubObjectGuids))
                    pending.Push(objectManager.GetMetaObjectStub(current.ProjectHandle, child));
            }
            return objects;
        }

        /// <summary>
        /// The application the stub's object belongs to: the stub itself or its nearest ancestor that is an application, else
        /// the first application below the PLC device that holds it; null when there is none.
        /// </summary>
        public static IMetaObjectStub GetApplicationFrom(this IMetaObjectStub referenceStub)
        {
            for (IMetaObjectStub current = referenceStub; current != null; current = current.GetParent())
            {
                if (current.IsType<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>())
                    return current;
            }
            foreach (IMetaObjectStub stub in GetPlcObjectsFrom(referenceStub))
            {
                if (stub.IsType<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>())
                    return stub;
            }
            return null;
        }

        /// <summary>The POU named <paramref name="pouName"/> (case-insensitive) in the application of the stub's object; null when there is none.</summary>
        public static IMetaObjectStub GetPouFrom(this IMetaObjectStub referenceStub, string pouName)
        {
            IMetaObjectStub application = referenceStub.GetApplicationFrom();
            if (application == null || string.IsNullOrEmpty(pouName))
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var pending = new System.Collections.Generic.Stack<IMetaObjectStub>();
            pending.Push(application);
            while (pending.Count > 0)
            {
                IMetaObjectStub current = pending.Pop();
                if (current != application && current.IsType<PELTELOR.ElreVia.POUObject.IPOUObject>()
                    && string.Equals(current.Name, pouName, System.StringComparison.OrdinalIgnoreCase))
                    return current;
                foreach (System.Guid child in current.SubObjectGuids)
                    pending.Push(objectManager.GetMetaObjectStub(current.ProjectHandle, child));
            }
            return null;
        }

        /// <summary>The GVL named <paramref name="gvlName"/> (case-insensitive) in the application of the stub's object; null when there is none (written for 213's diagnostic variables).</summary>
        public static IMetaObjectStub GetGvlFrom(this IMetaObjectStub referenceStub, string gvlName)
        {
            IMetaObjectStub application = referenceStub?.GetApplicationFrom();
            if (application == null || string.IsNullOrEmpty(gvlName))
                return null;
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            var pending = new System.Collections.Generic.Stack<IMetaObjectStub>();
            pending.Push(application);
            while (pending.Count > 0)
            {
                IMetaObjectStub current = pending.Pop();
                if (current != application && current.IsType<PELTELOR.ElreVia.GVLObject.IGVLObject>()
                    && string.Equals(current.Name, gvlName, System.StringComparison.OrdinalIgnoreCase))
                    return current;
                foreach (System.Guid child in current.SubObjectGuids)
                    pending.Push(objectManager.GetMetaObjectStub(current.ProjectHandle, child));
            }
            return null;
        }
    }
}
