using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;

namespace LibManObject.Tests
{
    public class ProjectArchiveTests
    {
        static readonly Guid CATEGORY = new Guid("{E179EBB1-79B1-40b1-8583-9F7105500317}");

        class Prompts : IExtractProjectArchiveNotifyHandler
        {
            internal PromptOverwriteResult Answer = PromptOverwriteResult.Yes;
            internal int Asked;
            public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText) { Asked++; return Answer; }
            public PromptErrorResult PromptError(string stItemOrFile, string stReason) => throw new InvalidOperationException(stReason);
        }

        [Fact]
        public void ArchivedLibrary_IsInstalledAgainWhenTheArchiveIsExtracted()
        {
            string stSource = Host.MakeLibrary("Archived", "1.0.0.0", "Acme");
            IManagedLibrary library = Host.Install(stSource);
            IProject project = Host.PrimaryProject();
            ((LibraryLoader)ComponentManager.Singleton.GetSystemInstance<ILibraryLoader>()).LoadLibrary("Archived, 1.0.0.0 (Acme)", project.Handle, Guid.Empty, false);
            var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(CATEGORY);

            string stItem = Assert.Single(category.GetArchiveItemIds(project.Handle), id => id.StartsWith("Archived"));
            Assert.Equal("Archived, 1.0.0.0 (Acme)   Archived1.0.0.0.library", stItem);
            var stored = new MemoryStream();
            category.SaveArchiveItem(project.Handle, stItem, stored);
            Assert.Equal(File.ReadAllBytes(stSource), stored.ToArray());

            Host.Libraries.UninstallLibrary(Host.System, library);
            stored.Position = 0;
            var prompts = new Prompts();
            Assert.True(category.ExtractArchiveItem(Path.Combine(Host.Root, "Extracted.project"), stItem, stored, prompts));
            category.FinishArchiveItems(Path.Combine(Host.Root, "Extracted.project"), new[] { stItem });

            Assert.NotNull(Host.Libraries.GetLibrary(Host.System, "Archived, 1.0.0.0 (Acme)"));
            Assert.Equal(0, prompts.Asked);
        }
    }
}
