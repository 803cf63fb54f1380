// Written for this build: the commissioning plug-in's helper over the host's object tree, with only the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.Commission
{
    internal static class CommissioningHelper
    {
        /// <summary>Type name of the application the host adds while a controller is in online configuration mode.</summary>
        internal const string HIDDEN_APPLICATION_OBJECT_NAME = "HiddenApplicationObject";

        /// <summary>Name prefix of that application.</summary>
        internal const string HIDDEN_ONLINE_CONFIG_APPLICATION = "HiddenOnlineConfigModeApp";

        /// <summary>
        /// The host controller of an object: the topmost device above it (or the object itself when it is the topmost device);
        /// null when no device is on its way to the root.
        /// </summary>
        public static IMetaObjectStub GetHostStub(IObjectManager objectMgr, int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub host = null;
            for (Guid current = objectGuid; current != Guid.Empty;)
            {
                if (!objectMgr.ExistsObject(projectHandle, current))
                {
                    break;
                }
                IMetaObjectStub stub = objectMgr.GetMetaObjectStub(projectHandle, current);
                if (stub == null)
                {
                    break;
                }
                if (stub.ObjectType != null && typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                {
                    host = stub;
                }
                current = stub.ParentObjectGuid;
            }
            return host;
        }

        /// <summary>The guid under which the generated commissioning code of an application is kept (name-based on the application).</summary>
        public static Guid GetObjectGuid(Guid appGuid)
        {
            return GuidHelper.CreateNameBasedGuid(CommissionConst.PLUGIN_GUID, appGuid.ToString("D"), GuidHelper.UUIDVersion.V5);
        }

        /// <summary>True for the application the host adds in online configuration mode (its type and its name tell it).</summary>
        public static bool IsHiddenApplicationObject(IMetaObjectStub stub)
        {
            return stub != null && stub.ObjectType != null
                && string.Equals(stub.ObjectType.Name, HIDDEN_APPLICATION_OBJECT_NAME, StringComparison.Ordinal)
                && stub.Name != null && stub.Name.Contains(HIDDEN_ONLINE_CONFIG_APPLICATION);
        }

        /// <summary>Every application of the primary project (hidden ones included).</summary>
        public static IEnumerable<IMetaObjectStub> GetAllApplications()
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                yield break;
            }
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            foreach (Guid guid in objectMgr.GetAllObjects(project.Handle))
            {
                IMetaObjectStub stub = objectMgr.GetMetaObjectStub(project.Handle, guid);
                if (stub?.ObjectType != null && (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType) || IsHiddenApplicationObject(stub)))
                {
                    yield return stub;
                }
            }
        }

        /// <summary>
        /// The load cell wizard shows while the device's controller is in online configuration mode: the logged-in
        /// application is the hidden one, and it belongs to the same controller as the device.
        /// </summary>
        public static bool CanDisplayLCWizard(IMetaObjectStub appStub, IDeviceObject device)
        {
            if (appStub == null || device?.MetaObject == null || !IsHiddenApplicationObject(appStub))
            {
                return false;
            }
            IObjectManager objectMgr = APEnvironment.ObjectMgr;
            IMetaObjectStub appHost = GetHostStub(objectMgr, appStub.ProjectHandle, appStub.ObjectGuid);
            IMetaObjectStub deviceHost = GetHostStub(objectMgr, device.MetaObject.ProjectHandle, device.MetaObject.ObjectGuid);
            return appHost != null && deviceHost != null && appHost.ObjectGuid == deviceHost.ObjectGuid;
        }
    }
}
