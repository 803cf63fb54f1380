using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectArchive;
using Xunit;

namespace PELTELOR.ElreVia.ProjectArchive.Tests
{
    /// <summary>An archive category as other parts bring one: the project's auxiliary entries named "note...".</summary>
    [TypeGuid("{6C1E9D0B-2F4A-4E55-9C1D-0B7F3A2E8D11}")]
    public class NotesArchiveCategory : IProjectArchiveCategory2
    {
        internal static readonly List<string> Extracted = new List<string>();

        public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
        {
            return SystemInstances.ObjectMgr.GetAuxiliaryFileEntries(nProjectHandle).Where(stName => stName.StartsWith("note"));
        }

        public void SaveArchiveItem(int nProjectHandle, string stItemId, Stream stream)
        {
            SystemInstances.ObjectMgr.GetAuxiliaryFileEntry(nProjectHandle, stItemId, stream);
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            return ExtractArchiveItem(stProjectFilePath, null, null, stItemId, stream, notifyHandler);
        }

        public bool ExtractArchiveItem(string stProjectFilePath, string stDeviceRepositoryPath, string stLibraryRepositoryPath, string stItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
        {
            Extracted.Add(stItemId + "=" + new StreamReader(stream).ReadToEnd() + " " + stDeviceRepositoryPath + " " + stLibraryRepositoryPath);
            return true;
        }

        public void FinishArchiveItems(string stProjectFilePath, string[] stItemIds)
        {
            Extracted.Add("finished " + string.Join(",", stItemIds));
        }
    }

    public class ProjectArchiveServiceTests
    {
        static readonly Guid SERVICE = new Guid("{F23B52AD-F5EC-4785-BC13-F1FB7F998DB5}");

        public ProjectArchiveServiceTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
        }

        class Item : IProjectArchiveItem
        {
            public IProjectArchiveCategory Category { get; set; }
            public string Id { get; set; }
        }

        class Plc : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        static string NewFolder()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "archive-" + Guid.NewGuid().ToString("N"))).FullName;
        }

        static int PrimaryProject(string stFolder, params string[] auxiliaryEntries)
        {
            int nHandle = SystemInstances.Engine.Projects.CreateProject(Path.Combine(stFolder, "Plant.project"), true).Handle;
            foreach (string stName in auxiliaryEntries)
                SystemInstances.ObjectMgr.PutAuxiliaryFileEntry(nHandle, stName, new MemoryStream(Encoding.UTF8.GetBytes("text of " + stName)));
            return nHandle;
        }

        [Fact]
        public void FullArchiveIsCreatedListedAndExtracted()
        {
            string stFolder = NewFolder();
            int nHandle = PrimaryProject(stFolder, "note1");
            Directory.CreateDirectory(Path.Combine(stFolder, "docs", "sub"));
            File.WriteAllText(Path.Combine(stFolder, "docs", "sub", "a.txt"), "doc");
            var service = ComponentManager.Singleton.CreateInstance<IProjectArchiveService5>(SERVICE);
            var category = ComponentManager.Singleton.CreateInstance<IProjectArchiveCategory>(TypeGuidAttribute.FromObject(new NotesArchiveCategory()).Guid);
            var archive = new MemoryStream();

            Assert.True(service.CreateArchiveFile(nHandle, true, new[] { new Item { Category = category, Id = "note1" } }, new[] { Path.Combine(stFolder, "docs") }, "for review", archive));
            service.LoadArchiveFile(new MemoryStream(archive.ToArray()), out string stProjectName, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment);

            Assert.Equal("Plant.project", stProjectName);
            IProjectArchiveItem item = Assert.Single(items);
            Assert.IsType<NotesArchiveCategory>(item.Category);
            Assert.Equal("note1", item.Id);
            string stAdditionalFile = Assert.Single(additionalFiles);
            Assert.Equal("for review", stComment);

            string stTarget = NewFolder();
            NotesArchiveCategory.Extracted.Clear();
            var targets = new Dictionary<string, string> { { stAdditionalFile, Path.Combine(stTarget, "docs", "a.txt") } };
            Assert.True(service.ExtractArchiveFile(new MemoryStream(archive.ToArray()), Path.Combine(stTarget, "Plant.project"), "devices", "libraries", items, targets, null));

            Assert.Equal(new[] { "note1=text of note1 devices libraries", "finished note1" }, NotesArchiveCategory.Extracted);
            Assert.Equal("doc", File.ReadAllText(Path.Combine(stTarget, "docs", "a.txt")));
            int nExtracted = SystemInstances.Engine.Projects.OpenProject(Path.Combine(stTarget, "Plant.project")).Handle;
            Assert.True(SystemInstances.ObjectMgr.ExistsAuxiliaryFileEntry(nExtracted, "note1"));
        }

        [Fact]
        public void SaveDialogOffersTheProjectFileAndEveryCategoryItem()
        {
            int nHandle = PrimaryProject(NewFolder(), "note1", "other");
            var service = ComponentManager.Singleton.CreateInstance<IProjectArchiveService5>(SERVICE);
            EventHandler accept = (sender, e) =>
            {
                foreach (System.Windows.Forms.Form form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                    form.DialogResult = System.Windows.Forms.DialogResult.OK;
            };
            System.Windows.Forms.Application.Idle += accept;
            try
            {
                Assert.Equal(System.Windows.Forms.DialogResult.OK, service.SelectArchiveContentsToSave(null, nHandle, Guid.NewGuid(), out bool bIncludeProjectFile, out IEnumerable<IProjectArchiveItem> items, out IEnumerable<string> additionalFiles, out string stComment, out string stArchiveFileName, out bool bSendMail));

                Assert.True(bIncludeProjectFile);
                Assert.Equal("note1", Assert.Single(items.Where(item => item.Category is NotesArchiveCategory)).Id);
                Assert.Equal("Plant.projectarchive", Path.GetFileName(stArchiveFileName));
            }
            finally
            {
                System.Windows.Forms.Application.Idle -= accept;
            }
        }

        [Fact]
        public void CompactArchiveKeepsOnlySharedEntriesAndLeavesProjectUnchanged()
        {
            int nHandle = PrimaryProject(NewFolder(), "__shared_data_storage_plc", "other");
            Guid plc = SystemInstances.ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new Plc(), "PLC", -1);
            var service = ComponentManager.Singleton.CreateInstance<IProjectArchiveService5>(SERVICE);
            var archive = new MemoryStream();

            Assert.True(service.CreateCompactPlcArchiveFile(nHandle, plc, new List<Guid>(), true, null, null, archive));

            var zip = new ZipFile(new MemoryStream(archive.ToArray()));
            var projectFile = new MemoryStream();
            zip.GetInputStream(zip.GetEntry("Plant.project")).CopyTo(projectFile);
            var project = new ZipFile(projectFile);
            Assert.Equal(new[] { "AuxiliaryFileEntries/__shared_data_storage_plc" }, project.Cast<ZipEntry>().Select(entry => entry.Name));
            Assert.True(SystemInstances.ObjectMgr.ExistsAuxiliaryFileEntry(nHandle, "other"));
        }

        [Fact]
        public void CompactArchiveClosesItsTemporaryProject()
        {
            int nHandle = PrimaryProject(NewFolder());
            Guid plc = SystemInstances.ObjectMgr.AddObject(nHandle, Guid.Empty, Guid.NewGuid(), new Plc(), "PLC", -1);
            var service = ComponentManager.Singleton.CreateInstance<IProjectArchiveService5>(SERVICE);
            IProject[] before = SystemInstances.Engine.Projects.Projects;

            Assert.True(service.CreateCompactPlcArchiveFile(nHandle, plc, new List<Guid>(), true, null, null, new MemoryStream()));

            Assert.Equal(before, SystemInstances.Engine.Projects.Projects);
        }
    }
}
