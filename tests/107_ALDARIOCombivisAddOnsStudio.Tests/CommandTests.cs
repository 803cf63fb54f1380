using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ALDARIO.Combivis.AddOns.Studio.Licensing;
using ALDARIO.Combivis.AddOns.Studio.LibraryFilter;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace ALDARIO.Combivis.AddOns.Studio.Tests
{
    public class CommandTests
    {
        static readonly Guid GUID_SecureCreateBootApplicationCommand = new Guid("{2C588248-0670-4D81-AD7C-8CDC822E6BBA}");
        static readonly Guid GUID_NewProjectCommand = new Guid("{142063FF-039A-46ff-AFD8-16C0C4AFAACD}");
        static readonly Guid GUID_LibraryProjectCommand = new Guid("{4581a3ae-8888-4afa-8c65-4db81cb66597}");

        // Job: licence info command (batch "showlicenseinfo"); the stand-in licensing grants no licence.
        [Fact]
        public void LicenseInfoCommand_WithoutLicence_OffersALicenceRequest()
        {
            HostStart.Ensure();
            ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "showlicenseinfo" });

            Assert.Equal("Request licence", command.Name);
            var info = new LicenseInfoViewModel();
            Assert.False(info.LicenseIsValid);
            Assert.Equal("No licence file", info.LicenseStateDisplayText);
            Assert.Equal(string.Empty, info.AdditionalInformation);
        }

        // Job: "create boot application" is blocked (with a warning) unless the licence feature CV_FULL is valid.
        [Fact]
        public void SecureCreateBootApplication_WithoutLicence_WarnsAndDoesNotRunTheCommand()
        {
            HostStart.Ensure();
            var wrapper = (SecureCreateBootApplicationCommand)ComponentManager.Singleton.CreateInstance<ICustomizedStandardCommand>(GUID_SecureCreateBootApplicationCommand);
            var original = new CountingCommand();
            string warning = null;
            var closer = new Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    warning = form.Text;
                    form.Close();
                    break;
                }
            };
            closer.Start();
            wrapper.ExecuteBatch(new string[0], original);
            closer.Stop();

            Assert.Equal(0, original.Runs);
            Assert.Equal(original.Name, warning);
        }

        class CountingCommand : IStandardCommand
        {
            public int Runs;
            public Guid Category => Guid.Empty;
            public string Name => "Create boot application";
            public string Description => Name;
            public string ToolTipText => Name;
            public Icon SmallIcon => null;
            public Icon LargeIcon => null;
            public string[] BatchCommand => new string[0];
            public string[] CreateBatchArguments() => new string[0];
            public void ExecuteBatch(string[] arguments) { Runs++; }
            public void AddedToUI() { }
            public void RemovedFromUI() { }
            public bool Enabled => true;
            public bool IsVisible(bool bContextMenu) => true;
        }

        // Job: New Project with the template "Library" makes the project with the "empty library" wizard: the primary
        // project, its path the folder joined with the name, on which the host command then ran.
        [Fact]
        public void NewProjectWithTheLibraryTemplateMakesTheLibraryProject()
        {
            HostStart.Ensure();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var commands = (ICommandManager3)SystemInstances.Engine.CommandManager;
            string ranOn = null;
            commands.CommandExecuted += (s, e) => ranOn = e.CommandGuid == GUID_LibraryProjectCommand ? SystemInstances.Engine.Projects.PrimaryProject.Path : ranOn;

            commands.GetCommand(GUID_NewProjectCommand).ExecuteBatch(Path.Combine(folder, "MyLib.project"),
                Path.Combine(ComponentManager.Singleton.RootFolder, "Templates", "Library.project"));

            IProject project = SystemInstances.Engine.Projects.PrimaryProject;
            Assert.Equal(Path.Combine(folder, "MyLib"), project.Path);
            Assert.Equal(project.Path, ranOn);
            project.Close();
            Directory.Delete(folder, true);
        }

        // Job: libraries filtered by the whitelist and blacklist files, for compilers from 3.5.9.70 on.
        [Fact]
        public void LibraryFilter_WhitelistWinsOverBlacklist()
        {
            HostStart.Ensure();
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "white.txt"), new[] { "; libraries always shown", "  Util  " });
            File.WriteAllLines(Path.Combine(folder, "black.txt"), new[] { "standard", ";Math" });
            ILibraryFilterProvider provider = new BlacklistWhitelistLibraryFilterProvider(
                new BlacklistWhitelistLibraryFilter(Path.Combine(folder, "white.txt"), Path.Combine(folder, "black.txt")),
                ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager4>());

            Assert.True(provider.DisplayLibrary(1, Guid.Empty, "Standard Util", false));
            Assert.False(provider.DisplayLibrary(1, Guid.Empty, "Standard", false));
            Assert.True(provider.DisplayLibrary(1, Guid.Empty, "Math", false));
        }
    }
}
