using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ALDARIO.Combivis.Utilities.PackageHandler;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PackageManagement;
using Xunit;

namespace ALDARIO.Combivis.Tests
{
    // The package handler's own run (finding the files in the common program data folder, its WPF window) is not run
    // here: Mono cannot load WPF. Its steps for one package are: read the package and its auto-install configuration,
    // select components and target profiles on the host's installation, install.
    public class PackageHandlerTests
    {
        static PackageHandlerTests()
        {
            HostStart.Ensure();
        }

        [Fact]
        public void PackageHandler_InstallsAPackageForTheProfilesItsAutoInstallConfigNames()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string packageFile = Path.Combine(folder, "Addon.package");
            using (var archive = ZipFile.Open(packageFile, ZipArchiveMode.Create))
            using (var manifest = new StreamWriter(archive.CreateEntry("package.manifest").Open()))
                manifest.Write("<Package><General><Id>{6F1C2A3B-4D5E-4F60-8172-93A4B5C6D7E8}</Id><Version>1.2.0.0</Version><Name>Addon</Name><Description>An add-on.</Description></General></Package>");
            File.WriteAllText(Path.Combine(folder, "Addon.autoinstallconfig"),
                "<AutoInstallConfig><TargetProfileSet><CustomProfileSet><Profile>DIADesigner-AX</Profile></CustomProfileSet></TargetProfileSet><ComponentSet><TypicalComponentSet/></ComponentSet><HideInUI/></AutoInstallConfig>");
            ComponentManager.Singleton.ProfileList.SaveProfile("COMBIVIS 6 studio", new Profile());
            var engine = ComponentManager.Singleton.GetSystemInstance<IPackageEngine9>();

            var info = new AvailablePackageInfo(new FileInfo(packageFile));
            var handler = new AutoInstallConfigHandler(info.AutoInstallConfig);
            var context = (IPackageInstallationContext7)engine.CreateContext(info.Package, InstallationMode.NovicePerMachine, handler.HideInUi, packageFile);
            var installedFor = new List<string>();
            context.LogItem += (sender, e) => installedFor.Add(e.CurrentTargetProfile);
            handler.SetSelectedComponents(context);
            handler.SetTargetProfiles(context);

            Assert.Equal("Addon", info.Name);
            Assert.Equal(new Version(1, 2, 0, 0), info.AvailableVersion);
            Assert.True(handler.HideInUi);
            Assert.True(engine.Install(context));
            Assert.Equal(new[] { "DIADesigner-AX" }, installedFor);
            Assert.Contains(engine.GetInstalledPackages(), p => p.Id == info.Id && p.Version == info.AvailableVersion);
        }
    }
}
