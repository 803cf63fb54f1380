using System;
using System.Linq;
using System.Security.Cryptography;
using PelreLin.FenlaRex.CommonUtilities.Protector;
using PelreLin.FwPkg.Update.Contract;
using PELTELOR.ElreVia.Core.Components;
using Xunit;

// The tests share one host: they run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>
    /// The package services other parts get by type guid (053's PackageServiceProvider): a firmware package is loaded, its
    /// manifest's signature checked (040's signature protector) and each file's hash checked against the manifest (040's rule).
    /// </summary>
    public class PackageServiceTests
    {
        static readonly Guid PACKAGE_SERVICE_PROVIDER = new Guid("{44EBBADD-168A-4375-98FC-82CD73F14ED3}");

        static IPackageLoaderService Service()
        {
            var provider = ComponentManager.Singleton.CreateInstance<IPackageServiceProvider>(PACKAGE_SERVICE_PROVIDER);
            return (IPackageLoaderService)provider.PackageService;
        }

        [Fact]
        public void SignedPackageLoadsAndPassesBothChecks()
        {
            var service = Service();
            var package = ((IPackageService)service).Load(Packages.Signed(Packages.Firmware()));

            Assert.Equal(4096, package.DeviceId.Type);
            Assert.Equal("7002 0001", package.DeviceId.Id);
            Assert.Equal(new Version(2, 1, 0, 0), package.PackageId.Version);
            Assert.Equal(2, package.GetContentList().Count());
            Assert.True(service.VerifySignature(package.ManifestXml));
            Assert.Empty(service.VerifyFileContentsSync(package, null));
        }

        [Fact]
        public void ManifestChangedAfterSigningFailsTheSignatureCheck()
        {
            var service = Service();
            var manifest = Packages.Sign(Packages.Manifest(Packages.Firmware()), Packages.OwnKey);
            manifest.SelectSingleNode("//FWPackage/Components/Component/General/Target/Version").InnerText = "9.9.9.9";
            var package = ((IPackageService)service).Load(Packages.Write(manifest, Packages.Firmware()));

            Assert.False(service.VerifySignature(package.ManifestXml));
        }

        [Fact]
        public void UnsignedManifestIsRefused()
        {
            var service = Service();
            var package = ((IPackageService)service).Load(Packages.Write(Packages.Manifest(Packages.Firmware()), Packages.Firmware()));

            Assert.Throws<SignatureProtectorException>(() => service.VerifySignature(package.ManifestXml));
        }

        [Fact]
        public void ReplacedOrForeignFilesFailTheFileCheck()
        {
            var service = Service();
            var listed = Packages.Firmware();
            var stored = Packages.Firmware();
            stored["rootfs.img"] = new byte[] { 9, 8, 7, 6, 0 };
            var package = ((IPackageService)service).Load(Packages.Write(Packages.Sign(Packages.Manifest(listed), Packages.OwnKey), stored, new[] { "backdoor.sh" }));

            Assert.True(service.VerifySignature(package.ManifestXml));
            var errors = service.VerifyFileContentsSync(package, null);
            Assert.Contains(errors, e => e.Source == "backdoor.sh" && e.Error == Resources.INTEGRITY_ERROR_UNKNOW_FILE);
            Assert.Contains(errors, e => e.Source == "rootfs.img" && e.Error == Resources.INTEGRITY_ERROR_HASH);
            Assert.DoesNotContain(errors, e => e.Source == "kernel.bin");
        }

        [Fact]
        public void FilesOfOneNameInDifferentFoldersPassTheFileCheck()
        {
            var service = Service();
            var files = new System.Collections.Generic.Dictionary<string, byte[]> { { "backup/app.bin", new byte[] { 1, 2, 3 } }, { "app.bin", new byte[] { 4, 5, 6 } } };
            var package = ((IPackageService)service).Load(Packages.Signed(files));

            Assert.Empty(service.VerifyFileContentsSync(package, null));
        }

        [Fact]
        public void ProtectedPackageTakesOnlyItsPasscode()
        {
            var service = Service();
            var code = new PasscodeProtector("Fw-2024!");
            var files = Packages.Firmware();
            var package = ((IPackageService)service).Load(Packages.Write(Packages.Sign(Packages.Manifest(files, salt: code.Salt, hash: code.Hash), Packages.OwnKey), files));

            Assert.True(package.IsProtected);
            Assert.False(service.VerifyPasscode(package, "fw-2024!"));
            Assert.True(service.VerifyPasscode(package, "Fw-2024!"));
        }

        [Fact]
        public void CompositionCreatesTheExportedPasscodeProtector()
        {
            var container = new System.ComponentModel.Composition.Hosting.CompositionContainer(
                new System.ComponentModel.Composition.Hosting.TypeCatalog(typeof(PasscodeProtector)));
            var code = (IPasscodeProtector)container.GetExportedValue<IContentProtector>();

            Assert.True(code.SetPasscode("Fw-2024!"));
            Assert.True(code.Validate("Fw-2024!"));
        }
    }
}
