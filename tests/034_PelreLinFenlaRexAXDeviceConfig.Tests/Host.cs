using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

// The tests share one host (its primary project and its system instances): they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>
    /// The program as these tests run it: the product line's rule file (Common/Device/DeviceConfig.json beside the
    /// program) holds the rules of the tests and the station parameter of a test module type, its device list
    /// (Common/Device/Device.xml) a test controller and module; then the host is started in the default profile with
    /// its system instances and initialized, with its main window, as the launcher does.
    /// </summary>
    static class Host
    {
        /// <summary>The module type whose station number parameter the rule file names (read by 044's synchronizer through 034).</summary>
        internal const int STATION_MODULE_TYPE = 4097;
        internal const long STATION_PARAM_ID = 1234L;

        /// <summary>The parameter that the rule below sets on an added test module, and the value it sets.</summary>
        internal const long RULE_PARAM_ID = 1000L;
        internal const string RULE_VALUE = "42";

        /// <summary>The module type whose parameter 1000 the compile check (event AfterCompile) wants to be "8".</summary>
        internal const int CHECKED_MODULE_TYPE = 4099;
        internal const string CHECKED_MODULE_ID = "7001 3000";

        internal const string RULES = @"{
  ""associations"": [
    { ""events"": [ ""ObjectAdded"" ], ""devices"": [ { ""type"": 4097, ""id"": ""7001 1008"" } ], ""controllers"": [],
      ""targets"": [ { ""op"": ""SetValue"", ""params"": [ { ""id"": ""1000"", ""value"": ""42"" } ] } ] },
    { ""events"": [ ""AfterCompile"" ], ""devices"": [ { ""type"": 4099, ""id"": ""7001 3000"" } ], ""controllers"": [],
      ""targets"": [ { ""op"": ""SetValue"", ""severity"": 2, ""params"": [ { ""name"": ""CycleTime"", ""id"": ""1000"", ""value"": ""8"" } ] } ] }
  ],
  ""station_params"": [ { ""type"": ""4097"", ""id"": ""1234"" } ]
}";

        /// <summary>The product line's device list: the test controller (a PLC) and the test I/O module.</summary>
        const string DEVICE_LIST =
            "<DeviceList>" +
            "<Device Type='4096' Id='7001 0001' Version='1.0.0.0' Series='TC-1'><ProdType>Plc</ProdType><Name>Test controller</Name></Device>" +
            "<Device Type='4097' Id='7001 1008' Version='1.0.0.0' Series='TC-1'><ProdType>DIO</ProdType><Name>Test I/O module</Name></Device>" +
            "</DeviceList>";

        /// <summary>The user who answers the message boxes of the program.</summary>
        internal static readonly TestUser User = new TestUser();

        static readonly Guid MAIN_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            string rules = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "DeviceConfig.json");
            Directory.CreateDirectory(Path.GetDirectoryName(rules));
            File.WriteAllText(rules, RULES);
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(rules), "Device.xml"), DEVICE_LIST);
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            ((IEngine2)SystemInstances.Engine).SetMessageService(User);
            // The program with its main window (the stand-in frame): the commands look at its views.
            if (SystemInstances.Engine.Frame == null)
                SystemInstances.Engine.Frame = ComponentManager.Singleton.CreateInstance<PELTELOR.ElreVia.Core.Views.IFrame>(MAIN_FRAME);
            return true;
        });

        public static void Start()
        {
            _ = s_started.Value;
        }

        /// <summary>A new primary project in a temporary folder.</summary>
        public static IProject NewProject()
        {
            Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            return SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary);
        }
    }
}
