using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManObject.Tests
{
    public class LibraryLoaderTests
    {
        static LibraryLoader Loader => (LibraryLoader)ComponentManager.Singleton.GetSystemInstance<ILibraryLoader>();

        [Fact]
        public void LoadLibrary_AddsTheInstalledLibraryToTheProjectAndOpensIt()
        {
            Host.Install(Host.MakeLibrary("Util", "1.0.0.0", "Acme"));
            IProject project = Host.PrimaryProject();

            Loader.LoadLibrary("Util, 1.0.0.0 (Acme)", project.Handle, Guid.Empty, false);

            Assert.Equal(new[] { "Util, 1.0.0.0 (Acme)" }, Loader.GetReferencedLibraries(project.Handle, Guid.Empty, null, null, false, false));
            IProject library = SystemInstances.Engine.Projects.Projects.Single(p => p.Id == "util, 1.0.0.0 (acme)");
            Assert.True(library.HasAttribute(ProjectAttributes.Library));
        }

        [Fact]
        public void LoadLibrary_OfALibraryThatIsNotInstalled_IsRefused()
        {
            IProject project = Host.PrimaryProject();

            Assert.Throws<ManagedLibraryNotInstalledException>(() => Loader.LoadLibrary("Missing, 1.0.0.0 (Acme)", project.Handle, Guid.Empty, false));
        }
    }
}
