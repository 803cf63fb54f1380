using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManObject.Tests
{
    public class LicenceTests
    {
        /// <summary>
        /// A library protected by a dongle licence names its firm and product code; the host's licensing (always
        /// refusing) finds no dongle, so the licence is missing even while the library is loaded and watched.
        /// </summary>
        [Fact]
        public void DongleProtectedLibrary_IsRefusedItsLicence()
        {
            Host.Install(Host.MakeLibrary("Protected", "1.0.0.0", "Acme", values: info =>
            {
                info.PutValue("ActivateDongleLicensing", true);
                info.PutValue("FirmCode", 6000042);
                info.PutValue("ProductCode", 1201);
            }));
            IProject project = Host.PrimaryProject();
            ((LibraryLoader)ComponentManager.Singleton.GetSystemInstance<ILibraryLoader>()).LoadLibrary("Protected, 1.0.0.0 (Acme)", project.Handle, Guid.Empty, false);

            var library = (IManagedLibrary5)Host.Libraries.FindLibrary("Protected, 1.0.0.0 (Acme)", out _);
            var licence = Assert.IsAssignableFrom<ICodeMeterLibraryLicenseInfo>(library.RequiredLicenseInfo);
            Assert.Equal(6000042u, licence.FirmCode);
            Assert.Equal(1201u, licence.ProductCode);
            Assert.False(licence.CheckLicense());
            Assert.Equal("The licence of library 'Protected, 1.0.0.0 (Acme)' is missing: no dongle holds it.", licence.NoLicenseText);
        }

        [Fact]
        public void LibraryWithoutLicenceFlags_RequiresNone()
        {
            var library = (IManagedLibrary5)Host.Install(Host.MakeLibrary("Free", "1.0.0.0", "Acme"));

            Assert.Null(library.RequiredLicenseInfo);
        }
    }
}
