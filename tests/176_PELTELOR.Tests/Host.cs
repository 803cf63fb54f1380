using System;
using System.Collections;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using Repository = PELTELOR.ElreVia.DeviceRepository.DeviceRepository;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace DeviceRepositoryTests
{
    /// <summary>
    /// The program as the tests run it: the host with its system instances, the device repository reading the folder that the
    /// repository setting names (a fresh folder of this run), and a source folder where the tests write descriptions to install.
    /// </summary>
    public static class Host
    {
        public static readonly Guid RepositoryGuid = new Guid("{07710466-08C3-40fb-9676-E4A3AEF77B77}");
        const string OPTION_KEY = "{A7749CBB-5959-468e-90E4-DA809585CDE3}";

        static readonly Lazy<string> s_folder = new Lazy<string>(Start);

        static string Start()
        {
            // The program runs in the culture of its user; the tests in English, whatever the machine's language is.
            System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = new System.Globalization.CultureInfo("en-US");
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            ComponentManager.Singleton.CreateSystemInstances(null);
            string folder = Path.Combine(Path.GetTempPath(), "devrepo176-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Delete(folder);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Delete(folder);
            SetRepositoryFolder(folder);
            return folder;
        }

        static void Delete(string folder)
        {
            foreach (string path in new[] { folder, folder + "-src" })
            {
                try
                {
                    if (Directory.Exists(path))
                        Directory.Delete(path, true);
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>Points the repository setting (the machine's option) at the folder.</summary>
        public static void SetRepositoryFolder(string folder)
        {
            var entry = new ArrayList { "Test Repository", new Uri(folder).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey(OPTION_KEY)["DeviceRepositories"] = new ArrayList { entry };
        }

        /// <summary>The folder the program's repository reads.</summary>
        public static string RepositoryFolder => s_folder.Value;

        /// <summary>The program's device repository (the system instance, 176's class).</summary>
        public static Repository Repository
        {
            get
            {
                string folder = RepositoryFolder;
                return (Repository)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            }
        }

        /// <summary>Writes the description (and a blank icon beside it) into a new source folder; returns the description's path.</summary>
        public static string WriteSource(string xml, string fileName = "test.devdesc.xml")
        {
            string folder = Path.Combine(RepositoryFolder + "-src", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "plc.ico"), BlankIcon());
            string path = Path.Combine(folder, fileName);
            File.WriteAllText(path, xml, Encoding.UTF8);
            return path;
        }

        static byte[] BlankIcon()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);
            writer.Write((byte)16); writer.Write((byte)16); writer.Write((byte)0); writer.Write((byte)0);
            writer.Write((short)1); writer.Write((short)32); writer.Write(40 + 16 * 16 * 4 + 64); writer.Write(22);
            writer.Write(40); writer.Write(16); writer.Write(32); writer.Write((short)1); writer.Write((short)32);
            writer.Write(0); writer.Write(16 * 16 * 4); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
            writer.Write(new byte[16 * 16 * 4 + 64]);
            return stream.ToArray();
        }

        /// <summary>Installs the description into the repository's folder and returns its identification.</summary>
        public static PELTELOR.ElreVia.Core.Device.IDeviceIdentification Install(string xml)
        {
            string path = WriteSource(xml);
            return Repository.ImportDevice(path, Repository.Sources[0]);
        }
    }

    /// <summary>Small device descriptions in the repository's own format.</summary>
    public static class Descriptions
    {
        public static string Device(int type, string id, string version, string name, int category, string body = "", string modules = "")
        {
            return $@"<?xml version=""1.0"" encoding=""utf-8""?>
<DeviceDescription>
  <Strings namespace=""localStrings"">
    <Language lang=""en"">
      <String identifier=""name"">{name}</String>
      <String identifier=""desc"">{name} of the tests</String>
      <String identifier=""vendor"">Test Vendor</String>
      <String identifier=""bus"">Test Bus</String>
    </Language>
  </Strings>
  <Files namespace=""local"">
    <Language lang=""en"">
      <File fileref=""local"" identifier=""icon""><LocalFile>plc.ico</LocalFile></File>
    </Language>
  </Files>
  <Device hideInCatalogue=""false"">
    <DeviceIdentification><Type>{type}</Type><Id>{id}</Id><Version>{version}</Version></DeviceIdentification>
    <DeviceInfo>
      <Name name=""localStrings:name"">{name}</Name>
      <Description name=""localStrings:desc"">-</Description>
      <Vendor name=""localStrings:vendor"">-</Vendor>
      <OrderNumber>{id}-ON</OrderNumber>
      <Icon name=""local:icon"">plc.ico</Icon>
      <Category>{category}</Category>
    </DeviceInfo>
    {body}
  </Device>
  {modules}
</DeviceDescription>";
        }

        /// <summary>A controller (type 4096) with a bus connector that takes children.</summary>
        public static string Controller(string id, string version = "1.0.0.0", string name = "Test PLC") =>
            Device(4096, id, version, name, 1, @"<Connector moduleType=""256"" interface=""Test.Bus"" role=""parent"" connectorId=""1"" hostpath=""-1"">
      <InterfaceName name=""localStrings:bus"">Bus</InterfaceName>
      <DriverInfo needsBusCycle=""true"" />
    </Connector>");

        /// <summary>An I/O device (type 100) that plugs into the controller's bus.</summary>
        public static string IoDevice(string id) =>
            Device(100, id, "1.0.0.0", "Test IO " + id, 9999, @"<Connector moduleType=""257"" interface=""Test.Bus"" role=""child"" connectorId=""0"" hostpath=""-1"" />");
    }
}
