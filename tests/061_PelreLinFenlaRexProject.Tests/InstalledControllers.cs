using System;
using System.Collections;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Project.Tests
{
    /// <summary>
    /// Device descriptions the tests install in the program's device repository (part 176), which reads a folder of this run
    /// (named by the repository setting, set before the repository is first used).
    /// </summary>
    public static class InstalledControllers
    {
        static readonly Lazy<string> s_folder = new Lazy<string>(() =>
        {
            string folder = Path.Combine(Path.GetTempPath(), "devrepo061-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { Directory.Delete(folder, true); } catch (IOException) { } };
            var entry = new ArrayList { "Test Repository", new Uri(folder).ToString(), "True" };
            SystemInstances.OptionStorage.GetRootKey(OptionRoot.LocalMachine).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}")["DeviceRepositories"] = new ArrayList { entry };
            return folder;
        });

        /// <summary>Installs a description of the device (type 4096, with its PLC logic); one that is not allowed at the top has a child connector.</summary>
        public static void Install(string id, string version, string name, bool allowTopLevel = true)
        {
            string folder = s_folder.Value;
            string connector = allowTopLevel ? string.Empty : @"<Connector moduleType=""257"" interface=""Test.Bus"" role=""child"" connectorId=""0"" hostpath=""-1"" />";
            string xml = $@"<DeviceDescription>
  <Strings namespace=""s""><Language lang=""en""><String identifier=""name"">{name}</String></Language></Strings>
  <Device>
    <DeviceIdentification><Type>4096</Type><Id>{id}</Id><Version>{version}</Version></DeviceIdentification>
    <DeviceInfo><Name name=""s:name"">{name}</Name><Description name=""s:d"">-</Description><Vendor name=""s:v"">-</Vendor></DeviceInfo>
    <Functional><ChildObject><ObjectGuid>{{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}}</ObjectGuid><ObjectName>Plc Logic</ObjectName></ChildObject></Functional>
    {connector}
  </Device>
</DeviceDescription>";
            var repository = (PELTELOR.ElreVia.DeviceRepository.DeviceRepository)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes(xml)), repository.Sources[0], folder);
        }
    }
}
