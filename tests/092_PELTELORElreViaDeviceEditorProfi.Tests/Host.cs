using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ProfibusTests
{
    /// <summary>
    /// The program as the tests run it: the host with its system instances, the device repository (176) reading a fresh
    /// folder of this run, and the program's FDT folder (named by the customization value below) with its DTMs folder,
    /// where the setup files of the stand-in DTMs are installed. The program's catalogue manager (161) takes the installed
    /// DTMs into the repository; it hands those that require PROFIBUS to the PROFIBUS description factories.
    /// </summary>
    public static class Host
    {
        const string REPOSITORY_OPTION_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";
        static readonly Guid CatalogueManager = new Guid("{43FD7333-2690-46ef-BB9C-07D1F1CAEE83}");
        public static readonly Guid DPV0 = new Guid("036D1499-387B-11D4-86E1-00E0987270B9");
        public static readonly Guid DPV1 = new Guid("036D1497-387B-11D4-86E1-00E0987270B9");

        static readonly Lazy<string> s_folder = new Lazy<string>(Start);

        static string Start()
        {
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            string folder = Path.Combine(Path.GetTempPath(), "profibus092-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Devices"));
            Directory.CreateDirectory(Path.Combine(folder, "FDT", "DTMs"));
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => { try { Directory.Delete(folder, true); } catch (IOException) { } };
            FdtFolderCustomization.FdtDirectory = Path.Combine(folder, "FDT");
            FdtFolderCustomization.BulkDataDirectory = Path.Combine(folder, "BulkData");
            ComponentManager.Singleton.CreateSystemInstances(null);
            var entry = new ArrayList { "Test Repository", new Uri(Path.Combine(folder, "Devices")).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(REPOSITORY_OPTION_KEY)["DeviceRepositories"] = new ArrayList { entry };
            return folder;
        }

        public static string Folder => s_folder.Value;

        public static IDeviceRepository Repository
        {
            get
            {
                string folder = Folder;
                return ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            }
        }

        /// <summary>Installs a DTM on the machine (its setup file in the FDT folder's DTMs folder) and lets the program's catalogue manager take the installed DTMs into the repository.</summary>
        public static void InstallDtm(string name, string xml)
        {
            string folder = Folder;
            File.WriteAllText(Path.Combine(FdtFolderCustomization.FdtDirectory, "DTMs", name + ".xml"), xml);
            ComponentManager.Singleton.CreateInstance<IDtmCatalogManager>(CatalogueManager).InstallDtmsToDeviceRepository();
        }

        /// <summary>The repository's description of the device id, or null.</summary>
        public static IDeviceDescription Description(string id)
        {
            return Repository.GetAllDevices().Cast<IDeviceDescription>().SingleOrDefault(d => d.DeviceIdentification.Id == id);
        }

        /// <summary>The stored description file of the device id (as the repository keeps it in its folder).</summary>
        public static XmlDocument DescriptionFile(string id)
        {
            foreach (string path in Directory.GetFiles(Path.Combine(Folder, "Devices"), "device.xml", SearchOption.AllDirectories))
            {
                var doc = new XmlDocument();
                doc.LoadXml(File.ReadAllText(path));
                XmlNode identification = doc.SelectSingleNode("/DeviceDescription/Device/DeviceIdentification/Id");
                if (identification != null && identification.InnerText == id)
                    return doc;
            }
            return null;
        }

        /// <summary>
        /// The setup file of a stand-in DTM of a PROFIBUS slave (a gateway DTM, as the catalogue hands gateways to the bus
        /// factories) whose device type carries its GSD file in the attribute deviceTypeInformation.
        /// </summary>
        public static string ProfibusDtm(string progId, string name, string gsd, params Guid[] requiredProtocols)
        {
            var doc = new XmlDocument();
            XmlElement setup = doc.CreateElement("DtmSetup");
            doc.AppendChild(setup);
            setup.SetAttribute("progId", progId);
            setup.SetAttribute("name", name + " DTM");
            setup.SetAttribute("version", "1.2.0.0");
            setup.SetAttribute("vendor", "Zallanex Electric");
            XmlElement types = doc.CreateElement("DtmDeviceTypes");
            setup.AppendChild(types);
            XmlElement type = doc.CreateElement("fdt", "DtmDeviceType", "x-schema:FDTDataTypesSchema.xml");
            types.AppendChild(type);
            type.SetAttribute("name", name);
            type.SetAttribute("category", "gateway");
            type.SetAttribute("deviceTypeId", "0A1B");
            if (gsd != null)
                type.SetAttribute("deviceTypeInformation", gsd);
            foreach (Guid protocol in requiredProtocols)
            {
                XmlElement required = doc.CreateElement("RequiredProtocol");
                required.SetAttribute("id", protocol.ToString());
                required.SetAttribute("name", "Profibus");
                type.AppendChild(required);
            }
            XmlElement supported = doc.CreateElement("SupportedProtocol");
            supported.SetAttribute("id", DPV1.ToString());
            supported.SetAttribute("name", "Profibus DP/V1");
            type.AppendChild(supported);
            return doc.OuterXml;
        }

        /// <summary>
        /// The GSD file of a modular remote I/O slave: three bytes of user parameters (constants 0x80 0x00 0x00, a bit and
        /// a bit area of definitions 1 and 2 in bytes 1 and 2), two modules (the second with two bytes of user parameters,
        /// continued over two lines).
        /// </summary>
        public const string Gsd = @"#Profibus_DP
GSD_Revision = 3
Vendor_Name = ""Zallanex Electric""
Model_Name = ""ZX Remote IO""   ; the slave
Revision = ""V1.0""
Ident_Number = 0x0A1B
Software_Release = ""V2.1""
Order_Number = ""ZX-8001""
DPV1_Slave = 1
Max_Diag_Data_Len = 32
Modular_Station = 1
Max_Module = 4
User_Prm_Data_Len = 3
Ext_User_Prm_Data_Const(0) = 0x80, 0x00, 0x00
Ext_User_Prm_Data_Ref(1) = 1
Ext_User_Prm_Data_Ref(2) = 2
ExtUserPrmData = 1 ""Filter""
Bit(3) 1 0-1
EndExtUserPrmData
ExtUserPrmData = 2 ""Range""
BitArea(4-6) 5 0-7
EndExtUserPrmData
Module = ""8 DI"" 0x10
1
EndModule
Module = ""8 DO"" 0x20
2
Ext_Module_Prm_Data_Len = 2
Ext_User_Prm_Data_Const(0) = 0x01, \
   0x02
EndModule
";
    }

    /// <summary>The customization values of the test program: its FDT folder and the folder of the DTMs' bulk data.</summary>
    [TypeGuid("{0E5B7D21-4C39-4A8E-B1F2-6D0926C1D092}")]
    public class FdtFolderCustomization : IOEMCustomizationProvider
    {
        internal static string FdtDirectory;
        internal static string BulkDataDirectory;

        public bool HasValue(string stSection, string stKey) => GetValue(stSection, stKey) != null;

        public object GetValue(string stSection, string stKey)
        {
            if (stSection != "FDT")
                return null;
            if (stKey == "FdtDirectory")
                return FdtDirectory;
            if (stKey == "BulkDataDirectory")
                return BulkDataDirectory;
            return null;
        }
    }
}
