using System;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;
using LibManObject.Tests;

namespace LibManObjectHalf.Tests
{
    public class ProfileArchiveTests
    {
        static readonly Guid CATEGORY = new Guid("{AC6D1E35-07F7-433f-83E9-CC687D41A74D}");

        class Prompts : IExtractProjectArchiveNotifyHandler
        {
            public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText) => PromptOverwriteResult.YesToAll;
            public PromptErrorResult PromptError(string stItemOrFile, string stReason) => throw new InvalidOperationException(stReason);
        }

        /// <summary>
        /// A project archive carries the library profile's resolution of a placeholder the project uses: extracting
        /// it puts it into the profile, which then resolves the placeholder, and a project using the library archives it.
        /// </summary>
        [Fact]
        public void LibraryProfileEntry_TravelsWithTheProjectArchive()
        {
            Host.Install(Host.MakeLibrary("Robot", "3.0.0.0", "Acme"));
            var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(CATEGORY);
            var archived = new MemoryStream(Encoding.UTF8.GetBytes("<LibraryProfile><Placeholder Name=\"RobotPh\" Resolution=\"Robot, 3.0.0.0 (Acme)\" /></LibraryProfile>"));

            Assert.True(category.ExtractArchiveItem(Path.Combine(Host.Root, "Robot.project"), "RobotPh", archived, new Prompts()));

            Assert.Equal("Robot, 3.0.0.0 (Acme)", Host.Libraries.LibraryProfileMgr.Resolve("RobotPh").Resolution);
            var resolution = ComponentManager.Singleton.CreateInstance<ILibraryPlaceholderResolution>(new Guid("{b303f5ce-75ff-4668-a777-7da8debb449c}"));
            Assert.Equal("Robot, 3.0.0.0 (Acme)", resolution.ResolvePlaceholder(null, "RobotPh", null, out _));

            IProject project = Host.PrimaryProject();
            ((LibraryLoader)ComponentManager.Singleton.GetSystemInstance<ILibraryLoader>()).LoadLibrary("Robot, 3.0.0.0 (Acme)", project.Handle, Guid.Empty, false);
            Assert.Contains("RobotPh", category.GetArchiveItemIds(project.Handle));
            var saved = new MemoryStream();
            category.SaveArchiveItem(project.Handle, "RobotPh", saved);
            Assert.Contains("Resolution=\"Robot, 3.0.0.0 (Acme)\"", Encoding.UTF8.GetString(saved.ToArray()));
        }
    }
}
