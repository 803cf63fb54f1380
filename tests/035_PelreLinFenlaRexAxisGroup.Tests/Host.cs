using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.SoftMotion;
using Xunit;

// The tests share one host (its primary project and its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.AxisGroup.Tests
{
    /// <summary>
    /// The program as these tests run it: the product line's device list (Common/Device/Device.xml beside the program) with a
    /// motion controller of a supported series and a plain controller; the host started with its system instances, the
    /// project's SoftMotion version chosen; a primary project per test.
    /// </summary>
    static class Host
    {
        internal const int MOTION_TYPE = 4102;
        internal const string MOTION_ID = "7003 0308";
        internal const int PLAIN_TYPE = 4096;
        internal const string PLAIN_ID = "7001 0001";
        internal const string VERSION = "1.0.0.0";

        const string DEVICE_LIST =
            "<DeviceList>" +
            "<Device Type='4102' Id='7003 0308' Version='1.0.0.0' Series='AX-308'><ProdType>Plc</ProdType><Name>Motion controller</Name></Device>" +
            "<Device Type='4096' Id='7001 0001' Version='1.0.0.0' Series='AS-T'><ProdType>Plc</ProdType><Name>Controller</Name></Device>" +
            "</DeviceList>";

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Device.xml"), DEVICE_LIST);
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            ComponentManager.Singleton.GetSystemInstance<ISoftMotionProfileMgr>().CurrentVersion = new Version(4, 10, 0, 0);
            return true;
        });

        /// <summary>A new primary project in a temporary folder.</summary>
        public static IProject NewProject()
        {
            _ = s_started.Value;
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            return SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary);
        }

        /// <summary>A controller of the device list with an application under it; returns the application's guid.</summary>
        public static Guid ControllerWithApplication(int nProject, int nType, string stId, out Guid gdController)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            var device = factory.Create(new[] { nType.ToString(), stId, VERSION });
            gdController = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), device, "PLC", -1);
            return SystemInstances.ObjectMgr.AddObject(nProject, gdController, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
        }

        public static IObject Read(int nProject, Guid guid)
        {
            return SystemInstances.ObjectMgr.GetObjectToRead(nProject, guid).Object;
        }
    }
}
