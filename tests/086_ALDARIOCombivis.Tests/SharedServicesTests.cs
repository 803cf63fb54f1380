using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using Xunit;

// The tests share one host (its system instances are created once), so they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ALDARIO.Combivis.Tests
{
    public class SharedServicesTests
    {
        static SharedServicesTests()
        {
            HostStart.Ensure();
        }

        [Fact]
        public void ObjectAndDeviceTreeHelper_AddsNumbersAndFindsTheALDARIODevicesOfTheProject()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Drives.xml"),
                "<LibraryRoot><FileHeaders><Header><Cfgid>12</Cfgid><Typename>Drive X-5 V2</Typename></Header></FileHeaders></LibraryRoot>");
            ParameterModelUtilities.Initializer.DescriptionFolder = folder;
            ParameterModelUtilities.Initializer.ReloadParameterModel();
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(folder, "Devices.project"), true);
            IObjectAndDeviceTreeHelper tree = ALDARIOUtilities.ObjectAndDeviceTreeHelper;
            int changes = 0;
            tree.DeviceAddedRemovedRenamed += (sender, e) => changes++;

            string name = tree.GetNewDeviceName(project.Handle, 12, true, 3);
            ushort first = 0, second = 0;
            HostStart.WithFrame(() =>
            {
                first = tree.AddNewParameterizableDevice(project.Handle, 12, 0, name, true, 3, ALDARIOCommProtocol.UDP, string.Empty, "127.0.0.1", 8000);
                second = tree.AddNewParameterizableDevice(project.Handle, 12, 0, name, false, 4, ALDARIOCommProtocol.UDP, string.Empty, "127.0.0.1", 8000);
            });

            Assert.Equal("Node_3_Drive_X_5", name);
            Assert.Equal(new ushort[] { 1, 2 }, tree.GetAllDeviceReferences(project.Handle));
            Assert.Equal(new ushort[] { 2 }, tree.GetAllDeviceReferencesWithNodeAdress(4, project.Handle));
            Assert.Equal("Node_3_Drive_X_5_1", tree.GetDeviceName(second));
            Assert.True(tree.ALDARIODeviceIsOnline(tree.GetDeviceObjectForDeviceReference(first, project.Handle)));
            Assert.Equal("Drive X-5 V2", tree.GetAvailableDevices(project.Handle).Single(d => d.DeviceReference == second).TypeName);
            Assert.Equal(2, changes);
            project.Close();
        }

        /// <summary>
        /// An object moved below a device (as 091's device assignment moves a parameter list) becomes the selected node of
        /// the window's devices navigator: 086's tree helper finds it among the frame's views.
        /// </summary>
        [Fact]
        public void ObjectAndDeviceTreeHelper_SelectsTheMovedObjectInTheDevicesNavigator()
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.GetTempPath(), "Move-" + Guid.NewGuid().ToString("N"), ProjectAttributes.Primary);
            var devices = (IObjectFactory)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}"));
            Guid device = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), devices.Create(new[] { "4096", "1000 0001", "1.0.0.0" }), "Drive", -1);
            Guid folder = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.FolderObject(), "Lists", -1);
            HostStart.WithFrame(() =>
            {
                project.Handle.MoveObjectInProject(folder, device, false);

                var navigator = SystemInstances.Engine.Frame.GetViews().OfType<INavigatorControl>().Single(n => n.StructuredViewGuid == new Guid("{D9B2B2CC-EA99-4C3B-AA42-1E5C49E65B84}"));
                Assert.Equal(new[] { folder }, navigator.SelectedSVNodes.Select(n => n.ObjectGuid));
                Assert.Equal(new[] { folder }, project.SelectedSVNodes.Select(n => n.ObjectGuid));
            });
            project.Close();
        }

        /// <summary>
        /// A device added with "open its editor" (086's tree helper asks the frame for the object's default editor) opens in
        /// the window, in the host's device editor given that device, as the active view.
        /// </summary>
        [Fact]
        public void ObjectAndDeviceTreeHelper_OpensTheAddedDeviceInItsDefaultEditor()
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.GetTempPath(), "Open-" + Guid.NewGuid().ToString("N"), ProjectAttributes.Primary);
            HostStart.WithFrame(() =>
            {
                IObjectAndDeviceTreeHelper tree = ALDARIOUtilities.ObjectAndDeviceTreeHelper;
                ushort reference = tree.AddNewParameterizableDevice(project.Handle, 12, 0, "Drive", false, 3, ALDARIOCommProtocol.UDP, string.Empty, "127.0.0.1", 8000, true);

                IEditorView view = SystemInstances.Engine.Frame.GetEditorViews().Single();
                Assert.Equal(tree.GetDeviceObjectForDeviceReference(reference, project.Handle).MetaObject.ObjectGuid, view.Editor.ObjectGuid);
                Assert.Same(view, SystemInstances.Engine.Frame.ActiveView);
            });
            project.Close();
        }

        /// <summary>
        /// 086's system events (its handlers of the host's project and object events) follow a project: created, marked
        /// as changed, an object changed in an editor, saved by Save Project, opened again by Open Project (its object
        /// read, then the project loaded).
        /// </summary>
        [Fact]
        public void SystemEvents_FollowAProjectFromItsCreationToItsOpening()
        {
            object events = ALDARIOUtilities.SystemEvents;
            var log = new List<string>();
            foreach (string name in new[] { "ProjectCreated", "ProjectDirtyChanged", "ObjectModified", "ProjectSaved", "ObjectLoaded", "ProjectLoaded" })
            {
                var info = events.GetType().GetEvent("ObjectMgr_Event_" + name);
                Action<object, EventArgs> handler = (sender, e) => log.Add(name + (e is ObjectModifiedEventArgs m ? " " + m.Editor : ""));
                info.AddEventHandler(events, Delegate.CreateDelegate(info.EventHandlerType, handler.Target, handler.Method));
            }
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);

            IProject project = SystemInstances.Engine.Projects.CreateProject(folder, "Life", ProjectAttributes.Primary);
            project.SetDirty();
            Guid folderObject = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.FolderObject(), "Folder", -1);
            SystemInstances.ObjectMgr.SetObject(SystemInstances.ObjectMgr.GetObjectToModify(project.Handle, folderObject), true, "editor");
            SystemInstances.Engine.CommandManager.GetCommand(new Guid("{C5F08A31-7E62-4B9D-8D14-2A6E9F0B7C58}")).ExecuteBatch();
            SystemInstances.Engine.CommandManager.GetCommand(new Guid("{3E6B0F7A-2C41-4D8E-9A15-7B2C9D0E4F61}")).ExecuteBatch(project.Path);

            Assert.Equal(new[] { "ProjectCreated", "ProjectDirtyChanged", "ObjectModified editor", "ProjectSaved", "ObjectLoaded", "ProjectLoaded" }, log);
        }
    }
}
