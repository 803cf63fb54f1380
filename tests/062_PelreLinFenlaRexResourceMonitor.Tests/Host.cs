using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

// The tests share one host (its primary project and its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.ResourceMonitor.Tests
{
    /// <summary>The program as the tests run it: the host started once; each test makes its own primary project.</summary>
    static class Host
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");
        internal const int CONTROLLER_TYPE = 4096;
        internal const string CONTROLLER_ID = "7002 0001";

        /// <summary>The product line's device list beside the program (Common/Device/Device.xml): two controllers of the test line.</summary>
        const string DEVICE_LIST =
            "<DeviceList>" +
            "<Device Type='4096' Id='7002 0001' Version='1.0.0.0' Series='AS-T'><ProdType>Plc</ProdType><Name>Test controller</Name></Device>" +
            "<Device Type='4096' Id='7002 0099' Version='1.0.0.0' Series='AS-T'><ProdType>Plc</ProdType><Name>Small controller</Name></Device>" +
            "</DeviceList>";

        static Host()
        {
            string folder = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "Device.xml"), DEVICE_LIST);
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
        }

        /// <summary>A new primary project with a controller of that id below the root.</summary>
        internal static Project NewProject(string controllerId = CONTROLLER_ID)
        {
            IProject project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "resmon" + Guid.NewGuid().ToString("N") + ".project"), true);
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            var controller = (IDeviceObject)factory.Create(new[] { CONTROLLER_TYPE.ToString(), controllerId, "1.0.0.0" });
            Guid controllerGuid = SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), controller, "PLC", -1);
            return new Project(project, controllerGuid);
        }
    }

    class Project
    {
        internal readonly IProject Handle;
        internal readonly Guid Controller;

        internal Project(IProject project, Guid controller) { Handle = project; Controller = controller; }

        internal IDeviceObject5 ControllerObject => (IDeviceObject5)SystemInstances.ObjectMgr.GetObjectToRead(Handle.Handle, Controller).Object;

        /// <summary>The controller's target setting (as its device description would give it).</summary>
        internal void SetTargetSetting(string path, string value)
        {
            var manager = (PELTELOR.ElreVia.StandIn.TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
            manager.GetOrAddTargetSettings(ControllerObject.DeviceIdentificationNoSimulation).SetValue(path, value);
        }

        /// <summary>An application below the controller, known to the language model as compiled (there is no compiler).</summary>
        internal PELTELOR.ElreVia.StandIn.CompiledApplication Application(string name)
        {
            Guid guid = SystemInstances.ObjectMgr.AddObject(Handle.Handle, Controller, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), name, -1);
            var languageModel = (PELTELOR.ElreVia.StandIn.LanguageModelManager)SystemInstances.LanguageModelMgr;
            return languageModel.AddCompiledApplication(guid, name);
        }
    }
}
