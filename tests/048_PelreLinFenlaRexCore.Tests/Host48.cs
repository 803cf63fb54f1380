using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>
    /// The program as these tests run it: the product line's device list (Common/Device/Device.xml beside the program)
    /// describes a controller with an EtherCAT and a Modbus TCP port and an I/O module; then the host is started in the
    /// default profile with its system instances and initialized, as the launcher does.
    /// </summary>
    static class Host48
    {
        internal const int CONTROLLER_TYPE = 4096;
        internal const string CONTROLLER_ID = "7001 0001";
        internal const int IO_TYPE = 4097;
        internal const string IO_ID = "7001 1008";
        internal const string VERSION = "1.0.0.0";

        const string DEVICE_LIST =
            "<DeviceList>" +
            "<Device Type='4096' Id='7001 0001' Version='1.0.0.0' Series='TC-1'><ProdType>Master_Module</ProdType><Name>Test controller</Name>" +
            "<PortList><Port Id='1' BusType='EtherCAT'/><Port Id='2' BusType='ModbusTcp'/></PortList></Device>" +
            "<Device Type='4097' Id='7001 1008' Version='1.0.0.0' Series='TC-1'><ProdType>DIO</ProdType><Name>Test I/O module</Name></Device>" +
            "</DeviceList>";

        static readonly Lazy<bool> s_started = new Lazy<bool>(() =>
        {
            string list = Path.Combine(ComponentManager.Singleton.RootFolder, "Common", "Device", "Device.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(list));
            File.WriteAllText(list, DEVICE_LIST);
            ComponentManager.Singleton.ActiveProfileName = ProfileList.DefaultProfileName;
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            return true;
        });

        public static void Start()
        {
            _ = s_started.Value;
        }
    }
}
