using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;
using StandInLanguageModelManager = PELTELOR.ElreVia.StandIn.LanguageModelManager;

namespace PelreLin.FenlaRex.HarmonyExtension.LanguageModelManagerPatch.Tests
{
    /// <summary>
    /// The host started from the test bin/ with the product line's device list (a controller of the AX-8xx-Linux
    /// series); the hub (019) hands the UI-ready event to the part's patcher, which patches the language model
    /// manager's memory areas from target settings.
    /// </summary>
    public class MemorySettingsPatchTests
    {
        const int CONTROLLER_TYPE = 4096;
        const string CONTROLLER_ID = "7001 0008";
        const string VERSION = "1.0.0.0";
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        [Fact]
        public void ControllerWithUpsGetsTheUpsAreaSizesOfItsDescription()
        {
            string list = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "Device.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            File.WriteAllText(list, "<DeviceList><Device Type='4096' Id='7001 0008' Version='1.0.0.0' Series='AX-8xx-Linux'><ProdType>Master_Module</ProdType><Name>Test controller</Name></Device></DeviceList>");
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
            TestDeviceRepository.Install(new TestDescription
            {
                DeviceIdentification = new Identification { Type = CONTROLLER_TYPE, Id = CONTROLLER_ID, Version = VERSION },
                Custom = "<section name='memory_layout'><setting name='ups_area1_min_size'>4000</setting><setting name='ups_area1_max_size'>8000</setting>" +
                         "<setting name='non_ups_area1_min_size'>1000</setting></section>"
            });
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            int nProject = SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary).Handle;
            var controller = (IDeviceObject)ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { CONTROLLER_TYPE.ToString(), CONTROLLER_ID, VERSION });
            ((IParameterSet2)controller.DeviceParameterSet).AddParameter(55006, null, null, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:BOOL", "TRUE");
            Guid plc = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), controller, "PLC", -1);
            Guid application = SystemInstances.ObjectMgr.AddObject(nProject, plc, Guid.NewGuid(), new FolderObject(), "Application", -1);
            var targetSettings = new TargetSettings();
            targetSettings.SetValue(@"memory-layout\areas\area_1\minimal-area-size", "4096");
            targetSettings.SetValue(@"memory-layout\areas\area_1\maximal-area-size", "65536");
            targetSettings.SetValue(@"memory-layout\areas\area_1\allocation-plus-in-percent", "10");

            var compiled = ((StandInLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>())
                .AddCompiledApplication(application, "Application", targetSettings, 100);

            Assert.Equal(0x4000, compiled.Areas.Single().Size);
        }
    }
}
