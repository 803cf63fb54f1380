using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.LibManObject;
using Xunit;
using LibManObject.Tests;

namespace LibManObjectHalf.Tests
{
    public class ManagedLibraryManagerTests
    {
        /// <summary>
        /// The manager keeps the system repository (its folder from the settings beside the program) and the
        /// user-defined ones; the library browser lists the installed libraries with their objects.
        /// </summary>
        [Fact]
        public void UserDefinedRepository_HoldsItsLibraries_AndTheBrowserListsThem()
        {
            // A user-defined repository is an existing folder the user picks.
            string stFolder = Directory.CreateDirectory(Path.Combine(Host.Root, "Team Libraries")).FullName;
            ManagedLibraryManager manager = Host.Libraries;
            IManagedLibraryRepository team = manager.InsertRepository(0, stFolder, "Team");
            try
            {
                Assert.Equal(new[] { "Team", "System" }, manager.GetAllRepositories().Select(r => r.Name).ToArray());
                Assert.Equal(Path.Combine(Host.Root, "Managed Libraries"), manager.GetRepository(1).RootFolder);

                IManagedLibrary library = manager.InstallLibrary(team, Host.MakeLibrary("Conveyor", "1.0.0.0", "Acme"), false);

                Assert.True(File.Exists(Path.Combine(stFolder, "Acme", "Conveyor", "1.0.0.0", "Conveyor1.0.0.0.library")));
                Assert.Equal(new[] { "Conveyor, 1.0.0.0 (Acme)" }, manager.GetAllLibraries(team).Select(l => l.DisplayName).ToArray());
                ILibraryBrowserLibrary browsed = manager.GetLibraryBrowser(null).Libraries.Single(l => l.Name == library.DisplayName);
                Assert.Equal(new[] { "Project Information" }, browsed.Nodes.Select(n => n.Name).ToArray());
            }
            finally
            {
                manager.RemoveRepository(team, false);
            }
        }
    }
}
