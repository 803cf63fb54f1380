using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;
using Repository = PELTELOR.ElreVia.DeviceRepository.DeviceRepository;

namespace DeviceRepositoryTests
{
    /// <summary>The device repository system service: install, find, read back from its folder, remove.</summary>
    public class RepositoryTests
    {
        [Fact]
        public void AnInstalledDescriptionIsStoredInTheFolderAndFoundByTheProgramsRepository()
        {
            Repository repository = Host.Repository;
            IDeviceRepository system = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
            IDeviceIdentification installed = null;
            DescriptionEventHandler handler = (sender, e) => installed = e.DeviceIdentification;
            system.DescriptionInstalled += handler;

            IDeviceIdentification id = Host.Install(Descriptions.Controller("PLC 1/A"));

            system.DescriptionInstalled -= handler;
            Assert.Equal(id, installed);
            IDeviceDescription device = repository.GetDevice(system.CreateDeviceIdentification(4096, "PLC 1/A", "1.0.0.0"));
            Assert.Equal("Test PLC", device.DeviceInfo.Name);
            Assert.Equal("Test Vendor", device.DeviceInfo.Vendor);
            Assert.Equal(new[] { 1 }, device.DeviceInfo.Categories);
            IConnector connector = ((IDeviceDescription2)device).Connectors[0];
            Assert.Equal("Test.Bus", connector.Interface);
            Assert.Equal("Test Bus", connector.VisibleInterfaceName);
            Assert.NotNull(((IDeviceInfo2)device.DeviceInfo).Icon);
            Assert.Contains(system.GetAllDevices().Cast<IDeviceDescription>(), d => d.DeviceIdentification.Equals(id));
            Assert.Single(Directory.GetFiles(Host.RepositoryFolder, "device.xml", SearchOption.AllDirectories).Where(f => File.ReadAllText(f).Contains("PLC 1/A")));
        }

        [Fact]
        public void AnotherRepositoryReadsTheInstalledDevicesBackFromTheCacheOfTheFolder()
        {
            Host.Install(Descriptions.Controller("PLC-CACHE", "2.1.0.0", "Cached PLC"));
            Assert.True(File.Exists(Path.Combine(Host.RepositoryFolder, "devicecache.xml")));

            var other = ComponentManager.Singleton.CreateInstance<IDeviceRepository>(Host.RepositoryGuid);
            IDeviceDescription device = ((Repository)other).GetDevice(other.CreateDeviceIdentification(4096, "PLC-CACHE", "2.1.0.0"));

            Assert.Equal("Cached PLC", device.DeviceInfo.Name);
            Assert.Equal("Test Vendor", device.DeviceInfo.Vendor);
            Assert.Equal("PLC-CACHE-ON", device.DeviceInfo.OrderNumber);
            IConnector2 connector = (IConnector2)((IDeviceDescription2)device).Connectors[0];
            Assert.Equal(ConnectorRole.Parent, connector.ConnectorRole);
            Assert.True(connector.NeedsBusCycle);
            Assert.NotNull(((IDeviceInfo2)device.DeviceInfo).Icon);
        }

        [Fact]
        public void ADescriptionWithoutADescriptionTextIsWrittenToTheCacheOfTheFolder()
        {
            Host.Install(Descriptions.IoDevice("IO-NODESC").Replace(@"<Description name=""localStrings:desc"">-</Description>", string.Empty));

            Assert.Contains("IO-NODESC", File.ReadAllText(Path.Combine(Host.RepositoryFolder, "devicecache.xml")));
        }

        [Fact]
        public void AnEmptyLanguageOfTheStringTableLeavesTheOtherLanguagesReadable()
        {
            IDeviceIdentification id = Host.Install(Descriptions.Controller("PLC-EMPTYLANG")
                .Replace(@"<Strings namespace=""localStrings"">", @"<Strings namespace=""localStrings""><Language lang=""de"" />"));

            Assert.Equal("Test Vendor", Host.Repository.GetDevice(id).DeviceInfo.Vendor);
        }

        [Theory]
        [InlineData("de-AT", 43)]
        [InlineData("fr", 44)]
        public void AnEnglishOnlyStringTableIsReadInAUserLanguageThatItLacks(string culture, int nVendorId)
        {
            Repository repository = Host.Repository;
            var english = System.Threading.Thread.CurrentThread.CurrentUICulture;
            System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(culture);
            try
            {
                repository.ImportVendorDescription(Host.WriteSource(@"<VendorDescription>
  <Strings namespace=""vendor""><Language lang=""en""><String identifier=""name"">Test Vendor Ltd</String></Language></Strings>
  <Vendor><VendorId>" + nVendorId + @"</VendorId><Version>1.0</Version><VendorInfo><Name name=""vendor:name"">-</Name></VendorInfo></Vendor>
</VendorDescription>", "sdd.xml"), repository.Sources[0]);

                Assert.Equal("Test Vendor Ltd", repository.GetVendorDescription(nVendorId).VendorInfo.Name);
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentUICulture = english;
            }
        }

        [Fact]
        public void ADescriptionWithAnEmptyImportPluginVersionIsInstalled()
        {
            Task<IDeviceIdentification> install = Task.Run(() => Host.Install(
                Descriptions.Device(100, "IO-EMPTYVERSION", "1.0.0.0", "Test IO", 9999, "", @"<ImportPluginVersion DevDescInvalid=""false"" />")));

            Assert.True(install.Wait(TimeSpan.FromSeconds(60)), "The description is still being read.");
            Assert.Equal("IO-EMPTYVERSION", Host.Repository.GetDevice(install.Result).DeviceIdentification.Id);
        }

        [Fact]
        public void RemovingADeviceDeletesItsFilesAndTellsTheListeners()
        {
            Repository repository = Host.Repository;
            IDeviceIdentification id = Host.Install(Descriptions.IoDevice("IO-REMOVE"));
            IDeviceIdentification removed = null;
            DescriptionEventHandler handler = (sender, e) => removed = e.DeviceIdentification;
            repository.DescriptionUninstalled += handler;

            repository.RemoveDevice(id, repository.Sources[0]);

            repository.DescriptionUninstalled -= handler;
            Assert.Equal(id, removed);
            Assert.Null(repository.GetDevice(id));
            Assert.DoesNotContain(Directory.GetFiles(Host.RepositoryFolder, "device.xml", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("IO-REMOVE"));
        }

        [Fact]
        public void TheModulesOfADescriptionAreFoundBelowItsDevice()
        {
            string modules = @"<Modules>
    <Module>
      <ModuleId>M1</ModuleId>
      <DeviceInfo><Name name=""localStrings:module"">Module One</Name><Description name=""localStrings:desc"">-</Description><Vendor name=""localStrings:vendor"">-</Vendor><Category>9999</Category></DeviceInfo>
      <Connector moduleType=""258"" interface=""Test.Slot"" role=""child"" connectorId=""0"" hostpath=""-1"" />
    </Module>
  </Modules>";
            IDeviceIdentification id = Host.Install(Descriptions.Device(100, "IO-MOD", "1.0.0.0", "Modular IO", 9999, "", modules));
            Repository repository = Host.Repository;

            IDeviceDescription module = repository.GetDevice(repository.CreateModuleIdentification(100, "IO-MOD", "1.0.0.0", "M1"));

            Assert.Equal("Module One", module.DeviceInfo.Name);
            Assert.False(module.AllowTopLevel);
            Assert.Contains(repository.GetAllDevices(id).Cast<IDeviceDescription>(), d => d.DeviceIdentification is IModuleIdentification);
            Assert.DoesNotContain(repository.GetAllDevices().Cast<IDeviceDescription>(), d => d.DeviceIdentification is IModuleIdentification);
        }

        [Fact]
        public void AVendorDescriptionIsInstalledAndItsFamiliesAreFoundByVendorAndFamilyId()
        {
            const string xml = @"<VendorDescription>
  <Strings namespace=""vendor"">
    <Language lang=""en""><String identifier=""name"">Test Vendor Ltd</String><String identifier=""family"">Controllers</String><String identifier=""sub"">Small Controllers</String></Language>
  </Strings>
  <Vendor>
    <VendorId>42</VendorId>
    <Version>1.0</Version>
    <VendorInfo><Name name=""vendor:name"">-</Name></VendorInfo>
    <DeviceFamilies>
      <DeviceFamily><Id>7</Id><Name name=""vendor:family"">-</Name>
        <DeviceFamily><Id>8</Id><Name name=""vendor:sub"">-</Name></DeviceFamily>
      </DeviceFamily>
    </DeviceFamilies>
  </Vendor>
</VendorDescription>";
            Repository repository = Host.Repository;

            repository.ImportVendorDescription(Host.WriteSource(xml, "sdd.xml"), repository.Sources[0]);

            Assert.Equal("Test Vendor Ltd", repository.GetVendorDescription(42).VendorInfo.Name);
            Assert.Equal("Controllers", repository.GetDeviceFamily("42:7").Name);
            IDeviceFamily sub = repository.GetDeviceFamily("42:8");
            Assert.Equal("Small Controllers", sub.Name);
            Assert.Equal("42:7", sub.ParentFamily);
            Assert.Throws<ArgumentException>(() => repository.GetDeviceFamily("42"));
        }

        [Fact]
        public void AnEmptyVendorDescriptionIsRefused()
        {
            Repository repository = Host.Repository;
            string path = Host.WriteSource("<VendorDescription />", "sdd.xml");

            Task import = Task.Run(() => repository.ImportVendorDescription(path, repository.Sources[0]));

            // Wait gives false, throwing nothing, while the file is still being read.
            AggregateException refused = Assert.Throws<AggregateException>(() => import.Wait(TimeSpan.FromSeconds(60)));
            Assert.IsType<System.Xml.XmlException>(refused.InnerException);
        }
    }
}
