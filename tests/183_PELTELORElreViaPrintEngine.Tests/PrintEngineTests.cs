using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.WorkspaceObject;
using Xunit;

namespace PELTELOR.ElreVia.PrintEngine.Tests
{
    /// <summary>The print engine with the host stand-in started as the program does, on a project the test makes.</summary>
    public class PrintEngineTests
    {
        static readonly Guid GUID_WORKSPACEOBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

        class Workspace : IWorkspaceObject, IObject
        {
            public byte[] OptionData { get; set; }
            public IMetaObject MetaObject { get; set; }
        }

        class Folder : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        static int s_nProject = -1;
        static Workspace s_workspace;

        static int Project()
        {
            if (s_nProject < 0)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_nProject = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".project"), true).Handle;
                s_workspace = new Workspace();
                SystemInstances.ObjectMgr.AddObject(s_nProject, Guid.Empty, GUID_WORKSPACEOBJECT, s_workspace, "Workspace", -1);
            }
            return s_nProject;
        }

        [Fact]
        public void PrintCommands_AreFoundByTheHostWithTheirBatchWordsInThePrintCategory()
        {
            Project();
            var print = (ICommand)ComponentManager.Singleton.CreateInstance(new Guid("{7D2665C9-3F4A-4df1-A514-899FB70DF440}"));
            var preview = (ICommand)ComponentManager.Singleton.CreateInstance(new Guid("{4DAE020B-79A4-4CDE-AF3D-0FD1D276E887}"));
            var pageSetup = (ICommand)ComponentManager.Singleton.CreateInstance(new Guid("{85E0C017-3844-4550-9668-09CC4BAF5611}"));
            var document = (ICommand)ComponentManager.Singleton.CreateInstance(new Guid("{06AF8574-32BA-4ef2-A9FA-DA024E0A9311}"));

            Assert.Equal(new[] { "print", "print" }, print.BatchCommand);
            Assert.Equal(new[] { "print", "printpreview" }, preview.BatchCommand);
            Assert.Equal(new[] { "print", "pagesetup" }, pageSetup.BatchCommand);
            Assert.Equal(new[] { "print", "document" }, document.BatchCommand);
            Assert.Equal("Print...", print.Name);
            Assert.Equal("Page Setup...", pageSetup.Name);
            Assert.All(new[] { print, preview, pageSetup, document }, c => Assert.Equal(new Guid("{21ED0FEE-175D-48ac-AFB4-18A6B1FD884F}"), c.Category));
            Assert.Equal("Print", ((ICommandCategory)ComponentManager.Singleton.CreateInstance(print.Category)).Text);
        }

        [Fact]
        public void PrintCommands_WithoutAMainWindow_AreRefusedInBatch()
        {
            Project();
            var print = (ICommand)ComponentManager.Singleton.CreateInstance(new Guid("{7D2665C9-3F4A-4df1-A514-899FB70DF440}"));

            Assert.Throws<BatchInteractiveException>(() => print.ExecuteBatch(new string[0]));
            Assert.Throws<BatchTooManyArgumentsException>(() => print.ExecuteBatch(new[] { "x" }));
        }

        [Fact]
        public void ProjectSpecificSettings_AreWrittenIntoTheWorkspaceObjectAndReadBack()
        {
            Project();
            var engine = (IPrintEngine2)ComponentManager.Singleton.CreateInstance(new Guid("{6A26B555-F67E-4e21-B117-FABA5BCE1B79}"));
            IProjectSpecificPrinterSettings settings = engine.ProjectSpecificPrinterSettings;
            IHeaderFooter header = settings.CreateHeaderFooter();
            header.Columns = 2;
            header.Rows = 1;
            header.SetContent(0, 0, header.CreateTextContent("{Title}"));
            header.SetColumnWidth(0, header.CreateAbsoluteColumnWidth(300));

            object handle = settings.BeginModification();
            settings.WriteHeaderSettings(header, handle);
            settings.EndModification(handle);

            Assert.NotEmpty(s_workspace.OptionData);
            IHeaderFooter read = settings.ReadHeaderSettings();
            Assert.Equal("{Title}", ((ITextCellContent)read.GetContent(0, 0)).Text);
            Assert.Equal(300, ((IAbsoluteColumnWidth)read.GetColumnWidth(0)).Width);
            Assert.Throws<InvalidOperationException>(() => settings.WriteFooterSettings(header, new object()));
        }

        [Fact]
        public void HeaderFooter_ColumnsShareTheWidthAbsoluteRelativeAndGreedy()
        {
            var header = new HeaderFooter();
            header.Columns = 4;
            header.Rows = 2;
            header.SetColumnWidth(0, new AbsoluteColumnWidth(200));
            header.SetColumnWidth(1, new RelativeColumnWidth(300));
            header.SetColumnWidth(2, new GreedyColumnWidth());
            header.SetColumnWidth(3, new GreedyColumnWidth());
            header.SetRowHeight(1, 150);

            Assert.Equal(new[] { 200, 300, 250, 250 }, header.CalculateColumnWidths(1000));
            Assert.Equal(250, header.CalculateTotalHeight());
            Assert.Equal(new Rectangle(500, 100, 250, 150), header.CalculateBounds(1, 2, 1000));
        }

        [Fact]
        public void UserSpecificSettings_KeepWhatWasDocumentedLast()
        {
            int nProject = Project();
            Guid folder = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new Folder(), "Folder", -1);
            var dialog = new DocumentProjectDialog();
            dialog.Select(new[] { folder });
            dialog.TitlePage = false;
            dialog.Toc = true;

            dialog.Remember();

            var engine = (IPrintEngine2)ComponentManager.Singleton.CreateInstance(new Guid("{6A26B555-F67E-4e21-B117-FABA5BCE1B79}"));
            Assert.Equal(new[] { folder }, engine.UserSpecificPrinterSettings.DocumentProjectSelectedObjects);
            Assert.False(engine.UserSpecificPrinterSettings.DocumentProjectTitlePage);
            Assert.Equal(new[] { folder }, new DocumentProjectDialog().SelectedObjects);
        }

        [Fact]
        public void PageSetup_SavesOrientationAndMarginsForThePrintouts()
        {
            Project();
            var dialog = (PageSetupEditorDialog)APEnvironment.CreateWorkspaceEditor();
            dialog.Editor.SetObject(Project(), GUID_WORKSPACEOBJECT);
            dialog.Editor.Reload();
            dialog.Landscape = true;
            dialog.Margins = new[] { 50, 60, 70, 80 };

            dialog.Save(true);

            var reopened = (PageSetupEditorDialog)APEnvironment.CreateWorkspaceEditor();
            reopened.Editor.Reload();
            Assert.True(reopened.Landscape);
            Assert.Equal(new[] { 50, 60, 70, 80 }, reopened.Margins);
            Assert.NotEmpty(s_workspace.OptionData);
        }

        [Fact]
        public void Preview_ShowsTheProgressOfMakingThePages()
        {
            using (var dialog = new OurPrintPreviewDialog())
            {
                IProgressCallback progress = dialog.StartLengthyOperation();
                progress.NextTask("Generating print pages", 3, "objects");
                progress.TaskProgress("POU");

                Assert.Equal("Generating print pages: 1/3 objects (POU)", dialog.Text);
                Assert.False(progress.Aborting);
            }
        }

    }
}
