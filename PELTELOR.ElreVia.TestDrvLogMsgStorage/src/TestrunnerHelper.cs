// Missing code of part 264 (not shipped with it), written for this build with only the members its callers use.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDrvLogMsgStorage;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia
{
    /// <summary>The primary project and its devices as the log and message storage drivers look them up.</summary>
    internal static class TestrunnerHelper
    {
        /// <summary>Fails the step when no project is open.</summary>
        internal static void CheckProjectLoaded()
        {
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                throw new TestPreconditionsException("No project is loaded.");
        }

        /// <summary>Name of the device selected in the project tree (the first selected node that is a device), or an empty string.</summary>
        internal static string GetSelectedDevice()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            ISVNode node = project?.SelectedSVNodes?.FirstOrDefault(n => typeof(IDeviceObject).IsAssignableFrom(n.ObjectType));
            return node == null ? string.Empty : APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid).Name;
        }

        /// <summary>The device object of that name in the primary project, or null.</summary>
        internal static IDeviceObject3 GetDeviceObject(string stDeviceName)
        {
            Guid guid = FindDevice(stDeviceName);
            if (guid == Guid.Empty)
                return null;
            return APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid).Object as IDeviceObject3;
        }

        /// <summary>The online device of the device of that name; fails the step when there is none.</summary>
        internal static IOnlineDevice6 CheckDeviceExistant(string stDeviceName)
        {
            CheckProjectLoaded();
            Guid guid = FindDevice(stDeviceName);
            if (guid == Guid.Empty)
                throw new TestFailedException("Device not found: " + stDeviceName);
            IOnlineDevice6 device = APEnvironment.OnlineMgr.GetOnlineDevice(guid) as IOnlineDevice6;
            if (device == null)
                throw new TestFailedException("The device has no log service: " + stDeviceName);
            return device;
        }

        /// <summary>Access to the configuration of the action.</summary>
        internal static ITestDataAccess CreateDataWrapper(ITestAction action)
        {
            ITestDataAccess data = APEnvironment.CreateTestDataAccess();
            data.TestAction = action;
            return data;
        }

        private static Guid FindDevice(string stDeviceName)
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null || string.IsNullOrEmpty(stDeviceName))
                return Guid.Empty;
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle, stDeviceName) ?? new Guid[0];
            return guids.FirstOrDefault(g => typeof(IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, g).ObjectType));
        }
    }
}
