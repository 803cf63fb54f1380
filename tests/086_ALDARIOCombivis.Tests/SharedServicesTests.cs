using System;
using System.IO;
using System.Linq;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core;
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
    }
}
