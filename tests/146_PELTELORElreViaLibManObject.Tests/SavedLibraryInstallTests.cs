using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManObject.Tests
{
    public class SavedLibraryInstallTests
    {
        // Install Library (into the user's repository, as Library Manager's command does) of a project saved
        // by the program and copied to MyLib.library, with 189's patch of the repository loaded as in the program.
        [Fact]
        public void InstallLibrary_OfASavedProjectWithoutProjectInformation_IsRefusedByTheRepository()
        {
            string stProject = Path.Combine(Host.Root, "Sources", "MyLib" + Guid.NewGuid().ToString("N") + ".project");
            IProject project = SystemInstances.Engine.Projects.CreateProject(stProject, false);
            project.Save();
            project.Close();
            string stLibrary = Path.Combine(Host.Root, "Sources", "MyLib.library");
            File.Copy(stProject, stLibrary, true);
            ManagedLibraryManager libraries = Host.Libraries;

            Assert.Throws<ManagedLibraryNoProjectInfoException>(() => libraries.InstallLibrary(libraries.GetRepository(EnumLibraryRepository.UserRepository), stLibrary, true));
        }
    }
}
