using System;
using System.IO;
using Newtonsoft.Json;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

// The tests share one host (its primary project and its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.Commission.Tests
{
    /// <summary>
    /// The program as these tests run it: the host started with its system instances, the commissioning configuration beside the
    /// plug-in (the load cell module of this test has a commissioning object), a primary project per test.
    /// </summary>
    static class Host
    {
        internal const int PLC_TYPE = 4096;
        internal const string PLC_ID = "7001 0001";
        internal const int LC_TYPE = 0x41;
        internal const string LC_ID = "1DD_1051720001000000";
        internal const string VERSION = "1.0.0.0";
        internal const string FB_PLACEHOLDER = "LoadCell";
        internal const string FB_TYPE = "LC_COMMISSION";

        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            var configuration = new[]
            {
                new
                {
                    devices = new[] { new { type = LC_TYPE, id = LC_ID } },
                    connectors = new[] { 2 },
                    fbInfo = new { placeholder = FB_PLACEHOLDER, fb_type = FB_TYPE, initializer = "Init", afterReadInputs = "Cycle" },
                    parameters = new object[0]
                }
            };
            File.WriteAllText(Path.Combine(ComponentManager.Singleton.RootFolder, "CommissionConfiguration.json"), JsonConvert.SerializeObject(configuration));
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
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

        /// <summary>A device of the given identification added under the parent.</summary>
        public static Guid AddDevice(int nProject, Guid parent, int nType, string stId, string stName)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            var device = factory.Create(new[] { nType.ToString(), stId, VERSION });
            return SystemInstances.ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), device, stName, -1);
        }

        /// <summary>Sets the task that drives the device's bus cycle.</summary>
        public static void SetBusTask(int nProject, Guid device, Guid task)
        {
            var mo = SystemInstances.ObjectMgr.GetObjectToModify(nProject, device);
            ((IDriverInfo5)((IDeviceObject2)mo.Object).DriverInfo).BusCycleTaskGuid = task;
            SystemInstances.ObjectMgr.SetObject(mo, true, null);
        }

        public static IObject Read(int nProject, Guid guid)
        {
            return SystemInstances.ObjectMgr.GetObjectToRead(nProject, guid).Object;
        }
    }

    /// <summary>The application the host adds under a controller in online configuration mode (the host's type of that name).</summary>
    public class HiddenApplicationObject : IApplicationObject
    {
        public IMetaObject MetaObject { get; set; }
    }
}
