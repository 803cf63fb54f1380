using System;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCIP;
using PELTELOR.ElreVia.DeviceEditorCIP.EtherNetIP;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CipTests
{
    /// <summary>The program as the tests run it (the host with its system instances), and the EDS files of the tests.</summary>
    public static class Host
    {
        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return true;
        });

        public static void Start()
        {
            bool started = s_started.Value;
        }

        public static CIPEDSFile Eds(string text) => new CIPEDSFile(new MemoryStream(Encoding.UTF8.GetBytes(text)));

        /// <summary>
        /// A drive: its input assembly 100 (Speed, a UINT of 16 bits; Mode, a USINT given 16 bits) and output assembly 150
        /// (Enable, a BOOL given 8 bits; Mode), and its connection that sends 150 and produces 100.
        /// </summary>
        public const string DriveEds = @"$ EDS of a test drive
[Params]
Param1 = 0, , , 0x0010, 0xC7, 2, ""Speed"", ""rpm"", ""Motor speed, measured"", 0, 3000, 0;
Param2 = 0, , , 0x0000, 0xC6, 1, ""Mode"", """", ""Operating mode"",
         0, 3, 0;
Param3 = 0, , , 0x0000, 0xC1, 1, ""Enable"", """", ""Drive enable"", 0, 1, 0;
[Assembly]
Assem100 = ""Input Assembly"", ""20 04 24 64"", 4, 0x0000, , , 16, Param1, 16, Param2;
Assem150 = ""Output Assembly"", ""20 04 24 96"", 2, 0x0000, , , 8, Param3, 8, Param2;
[Connection Manager]
Connection1 = 0x04010002, 0x44640405, 10000, 2, Assem150, 10000, 4, Assem100, , , , , ""Exclusive Owner"", """", ""20 04 24 01 2C 96 2C 64"";
";

        /// <summary>The drive's connection with its assemblies.</summary>
        public static EthernetIpConnection DriveConnection(uint toSize, uint otSize)
        {
            CIPEDSFile eds = Eds(DriveEds);
            return new EthernetIpConnection
            {
                ConnectionNumber = 1,
                ConnectionName = "Exclusive Owner",
                HelpString = "Inputs and outputs",
                ToSize = toSize,
                OtSize = otSize,
                ProducingAssembly = eds.Assemblies["Assem100"],
                ConsumingAssembly = eds.Assemblies["Assem150"]
            };
        }
    }
}
