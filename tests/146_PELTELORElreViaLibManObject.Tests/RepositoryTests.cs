using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManObject.Tests
{
    public class RepositoryTests
    {
        [Fact]
        public void InstallLibrary_PutsItIntoItsCompanyTitleVersionFolder_AndUninstallRemovesIt()
        {
            IManagedLibrary library = Host.Install(Host.MakeLibrary("Motion", "2.1.0.0", "Acme"));

            Assert.Equal("Motion, 2.1.0.0 (Acme)", library.DisplayName);
            string stFolder = Path.Combine(Host.System.RootFolder, "Acme", "Motion", "2.1.0.0");
            Assert.Equal(new[] { "Motion2.1.0.0.library", "dependencies", "projectinfo" },
                Directory.GetFiles(stFolder).Select(Path.GetFileName).Where(f => f != "browsercache").OrderBy(f => f, StringComparer.Ordinal));
            Assert.Equal("Motion", Host.Libraries.FindLibrary("Motion, * (Acme)", out IManagedLibraryRepository repository).ProjectInfo.GetValue("Title"));
            Assert.Same(Host.System, repository);

            Host.Libraries.UninstallLibrary(Host.System, library);

            Assert.Null(Host.Libraries.GetLibrary(Host.System, "Motion, 2.1.0.0 (Acme)"));
            Assert.False(Directory.Exists(Path.Combine(Host.System.RootFolder, "Acme", "Motion")));
        }

        [Fact]
        public void MoveLibraryIntoQuarantine_KeepsTheFileOutOfUse()
        {
            IManagedLibrary library = Host.Install(Host.MakeLibrary("Broken", "1.0.0.0", "Acme"));

            ((IManagedLibraryRepository4)Host.System).MoveLibraryIntoQuarantine(library);

            Assert.Null(Host.Libraries.GetLibrary(Host.System, "Broken, 1.0.0.0 (Acme)"));
            Assert.True(File.Exists(Path.Combine(Host.System.RootFolder, "__QUARANTINE__", "Broken, 1.0.0.0 (Acme)", "Broken1.0.0.0.library")));
        }

        [Fact]
        public void InstallLibrary_WithoutTitleOrTwice_IsRefused()
        {
            Assert.Throws<ManagedLibraryNoTitleException>(() => Host.Install(Host.MakeLibrary("", "1.0.0.0", "Acme")));

            string stPath = Host.MakeLibrary("Twice", "1.0.0.0", "Acme");
            Host.Install(stPath);
            Assert.Throws<IOException>(() => Host.Install(stPath));
            Assert.Equal("Twice, 1.0.0.0 (Acme)", Host.Libraries.InstallLibrary(Host.System, stPath, true).DisplayName);
        }

        [Fact]
        public void CheckConsistency_OfAFolderThatIsNoRepository_SaysSo()
        {
            string stFolder = Path.Combine(Host.Root, "NotARepository");
            Directory.CreateDirectory(stFolder);
            File.WriteAllText(Path.Combine(stFolder, "notes.txt"), "nothing");

            bool bConsistent = Host.Libraries.CheckConsistency(stFolder, out string[] messages);

            Assert.False(bConsistent);
            Assert.Equal("The folder '" + stFolder + "' does not appear to be a library repository.", Assert.Single(messages));
        }
    }
}
