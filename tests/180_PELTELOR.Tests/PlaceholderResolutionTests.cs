using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;
using LibManObject.Tests;

namespace LibManObjectHalf.Tests
{
    public class PlaceholderResolutionTests
    {
        static T Resolver<T>(string stTypeGuid)
        {
            _ = Host.Root;
            return ComponentManager.Singleton.CreateInstance<T>(new Guid(stTypeGuid));
        }

        /// <summary>A device's target settings resolve a placeholder to an installed library, which also gives the namespace.</summary>
        [Fact]
        public void DevicePlaceholder_ResolvesToTheInstalledLibrary()
        {
            Host.Install(Host.MakeLibrary("Drive", "2.0.0.0", "Acme", values: info => info.PutValue("DefaultNamespace", "DRV")));
            var device = new TargetSettings();
            device.SetValue(@"library-management\placeholder-libraries\Drive", "Drive, 2.0.0.0 (Acme)");
            var resolution = Resolver<ILibraryPlaceholderResolution>("{b303f5ce-75ff-4668-a777-7da8debb449c}");

            Assert.Equal("Drive, 2.0.0.0 (Acme)", resolution.ResolvePlaceholder(device, "Drive", "Drive, 1.0.0.0 (Acme)", out string stNamespace));
            Assert.Equal("DRV", stNamespace);
            Assert.Equal("Drive, 1.0.0.0 (Acme)", resolution.ResolvePlaceholder(null, "Drive", "Drive, 1.0.0.0 (Acme)", out _));
        }

        /// <summary>Placeholders the SFC plug-in (part 240) resolves at the second level are resolved through it.</summary>
        [Fact]
        public void SfcPlaceholder_IsResolvedByTheSfcPlugIn()
        {
            var resolution = Resolver<ILibraryPlaceholderResolution>("{b303f5ce-75ff-4668-a777-7da8debb449c}");

            Assert.Equal("IecSfc, 4.1.0.0 (System)", resolution.ResolvePlaceholder(null, "IecSfc", null, out string stNamespace));
            Assert.Equal("IecSfc", stNamespace);
        }

        /// <summary>The licence placeholder resolves to the licence library of the compiler version in use.</summary>
        [Fact]
        public void LicencePlaceholder_ResolvesToTheLicenceLibraryOfTheCompilerVersion()
        {
            var resolution = Resolver<ILibraryPlaceholderResolution>("{97C3B452-D9FA-4ac2-9D0C-3D420AA6D95B}");

            Assert.Equal("3SLicense, 3.5.6.0 (PELTELOR - Smart Software Solutions GmbH)", resolution.ResolvePlaceholder(null, "3SLicense", null, out string stNamespace));
            Assert.Equal("_3S_LICENSE", stNamespace);
            Assert.Null(resolution.ResolvePlaceholder(null, "Other", null, out _));
        }
    }
}
