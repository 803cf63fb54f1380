using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.LibManEditor.AddManagedLibrary;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace LibManEditor.Tests
{
    /// <summary>One test per job of the part, through the part's code as the program reaches it.</summary>
    public class JobTests
    {
        static string Util => Host.Util;

        static string Other => Host.Install("Other", "2.0.0.0", "Acme");

        /// <summary>
        /// Job "library manager editor": the host opens a library manager object in the part's editor (its factory found by
        /// the object's type); the tree shows each reference with its state, and the lower half the chosen library's
        /// objects and pages (its documentation page in the host's embedded browser).
        /// </summary>
        [Fact]
        public void Editor_ShowsTheReferencesWithTheirStateAndTheContentsOfTheLibraryChosen()
        {
            string util = Util;
            using (var project = new LibManProject())
            {
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem(util, -1));
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem("Gone, 1.0.0.0 (Acme)", -1));

                LibManControl editor = project.Open();

                Assert.Same(editor, Host.Frame.EditorViewInFront);
                Assert.Equal(new[] { "Gone, 1.0.0.0 (Acme)", "Util (Acme)" }, Tree.Names(editor).OrderBy(n => n).ToArray());
                Assert.Equal(LibraryState.Available, Tree.Row(editor, "Util (Acme)").State);
                Assert.Equal(LibraryErrorState.NoError, Tree.Row(editor, "Util (Acme)").ErrorState);
                Assert.Equal(LibraryState.Unavailable, Tree.Row(editor, "Gone, 1.0.0.0 (Acme)").State);
                Assert.Equal(LibraryErrorState.Error, Tree.Row(editor, "Gone, 1.0.0.0 (Acme)").ErrorState);

                Tree.Select(editor, "Util (Acme)");
                var contents = (LibraryContentsControl)editor.Controls.Find("_contentsControl", true).Single();
                Assert.Equal(util, contents.Item.Name);
                Assert.Contains("Helpers", contents.NavigatorObjects);
                Assert.Equal(new[] { "Inputs/Outputs", "Graphical", "Documentation" }, contents.PageTitles);
                // The library has no documentation yet: the page offers to make it.
                Label onDemand = (Label)contents.DocumentationView.Controls.Find("_lbRefreshDocu", true).Single();
                Assert.Equal(Strings(typeof(LibManControl), "LibraryDocumentationOnDemand"), onDemand.Text);
            }
        }

        /// <summary>
        /// Job "add library commands": "libman addwithoutplaceholder" asks for the libraries in its dialog and adds them to the
        /// library manager in front; "libman add" adds what its arguments name.
        /// </summary>
        [Fact]
        public void AddCommands_AddTheLibrariesChosenToTheLibraryManagerInFront()
        {
            string util = Util, other = Other;
            using (var project = new LibManProject())
            {
                LibManControl editor = project.Open();
                ICommand without = Host.Command("libman", "addwithoutplaceholder");
                Host.Answer<AddLibraryWithoutPlaceholderDialog>(dialog =>
                {
                    dialog.SelectLibraries(util);
                    dialog.DialogResult = DialogResult.OK;
                });
                string[] arguments = without.CreateBatchArguments();
                Assert.Equal(new[] { "AddLibraryInfo", util, "" }, arguments);
                without.ExecuteBatch(arguments);

                Host.Command("libman", "add").ExecuteBatch("AddLibraryInfo", other, "");

                Assert.Equal(new[] { other, util }, project.Read.GetAllLibraries(false).Select(item => item.Name).OrderBy(n => n).ToArray());
                Assert.Contains("Other (Acme)", Tree.Names(editor));
            }
        }

        /// <summary>Fix: the editor's Add Library button ran "libman add" without asking it for its arguments (its dialog); it adds the libraries chosen there.</summary>
        [Fact]
        public void AddButton_AddsTheLibrariesChosenInTheCommandsDialog()
        {
            string util = Util;
            using (var project = new LibManProject())
            {
                LibManControl editor = project.Open();
                Host.Answer<AddManagedLibraryDialog2>(dialog =>
                {
                    dialog.SelectLibraries(util);
                    dialog.DialogResult = DialogResult.OK;
                });
                ((ToolStrip)editor.Controls.Find("_toolStrip", true).Single()).Items["_addButton"].PerformClick();

                Assert.Equal(new[] { util }, project.Read.GetAllLibraries(false).Select(item => item.Name).ToArray());
            }
        }

        /// <summary>Fix: the editor's Properties button ran a standard command that no class stood under; the chosen library's properties dialog sets its namespace.</summary>
        [Fact]
        public void PropertiesButton_SetsTheNamespaceGivenInTheChosenLibrarysDialog()
        {
            string util = Util;
            using (var project = new LibManProject())
            {
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem(util, -1));
                LibManControl editor = project.Open();
                Tree.Select(editor, "Util (Acme)");
                Host.Answer<SimplePropertiesDialog>(dialog =>
                {
                    dialog.Namespace = "U2";
                    dialog.DialogResult = DialogResult.OK;
                });
                ((ToolStrip)editor.Controls.Find("_toolStrip", true).Single()).Items["_propertiesButton"].PerformClick();

                Assert.Equal("U2", project.Read.GetAllLibraries(false).Single().Namespace);
            }
        }

        /// <summary>Job "export library": "libman export" writes a copy of the chosen library's file where the user says.</summary>
        [Fact]
        public void ExportCommand_WritesTheChosenLibrarysFile()
        {
            string util = Util;
            string target = Path.Combine(Host.Root, "Exported" + Guid.NewGuid().ToString("N") + ".library");
            using (var project = new LibManProject())
            {
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem(util, -1));
                LibManControl editor = project.Open();
                var export = (IStandardCommand)Host.Command("libman", "export");
                Assert.False(export.Enabled);
                Tree.Select(editor, "Util (Acme)");
                Assert.True(export.Enabled);

                FileDialogs.AnswerSave(target);
                export.ExecuteBatch(new string[0]);

                IManagedLibraryRepository repository;
                string source = Host.Libraries.GetFilePath(Host.Libraries.FindLibrary(util, out repository));
                Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(target));
            }
        }

        /// <summary>
        /// Job "printing": the editor prints the list of its libraries; a list longer than a page goes on over the next
        /// page with every line.
        /// </summary>
        [Fact]
        public void Print_OfAListLongerThanAPage_GoesOnOverTheNextPageWithEveryLine()
        {
            string util = Util, other = Other;
            using (var project = new LibManProject())
            {
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem(util, -1));
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem(other, -1));
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem("Gone, 1.0.0.0 (Acme)", -1));
                LibManControl editor = project.Open();

                using (var bitmap = new Bitmap(10, 10))
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    int nWhole;
                    Assert.False(editor.CreatePrintPainter(0, 0).PrintPage(g, new Rectangle(0, 0, 500, 10000), out nWhole));

                    // Pages one pixel shorter than the whole list: the last line goes onto a second page.
                    IPrintPainter painter = editor.CreatePrintPainter(0, 0);
                    var consumed = new List<int>();
                    bool bMore = true;
                    for (int nPage = 0; bMore && nPage < 10; nPage++)
                    {
                        int nHeight;
                        bMore = painter.PrintPage(g, new Rectangle(0, 0, 500, nWhole - 1), out nHeight);
                        consumed.Add(nHeight);
                    }

                    Assert.Equal(2, consumed.Count);
                    Assert.Equal(nWhole, consumed.Sum());
                }
            }
        }

        /// <summary>
        /// Job "library repository command": "installation libraryrepository" shows the repository dialog (when the feature
        /// setting enables it) with the installed libraries of each repository.
        /// </summary>
        [Fact]
        public void RepositoryCommand_ShowsTheInstalledLibrariesOfTheRepositories()
        {
            string util = Util;
            TestFeatureSettings.Values["enable-repository-dialog"] = true;
            try
            {
                ICommand command = Host.Command("installation", "libraryrepository");
                IDictionary<string, string[]> shown = null;
                Host.Answer<LibraryRepositoryDialog>(dialog =>
                {
                    shown = dialog.Contents;
                    dialog.Close();
                });
                command.ExecuteBatch(new string[0]);

                Assert.NotNull(shown);
                Assert.Contains(util, shown.Single().Value);
            }
            finally
            {
                TestFeatureSettings.Values.Remove("enable-repository-dialog");
            }
        }

        /// <summary>
        /// Job "feature settings": the group "library-management" and its three settings (linked by the group's type guid,
        /// with their defaults); the editor follows them — system libraries are hidden unless "hide-system-libraries" is
        /// off, the names are short and there is no version column unless "enable-simplified-library-handling" is off.
        /// </summary>
        [Fact]
        public void FeatureSettings_GroupTheThreeSettingsAndTheEditorFollowsThem()
        {
            var group = ComponentManager.Singleton.CreateInstance<IFeatureGroupProvider>(new Guid("{F73F7CC2-7DA4-408f-8590-909EF6039810}"));
            Assert.Equal("library-management", group.Id);
            var settings = new[] { "{37014AEC-A437-4a7c-A710-BB95B230506D}", "{ACF4E0B9-98CC-43ef-864F-5C8241E38669}", "{938D4A79-81EC-4a83-8363-AB558A1A1594}" }
                .Select(guid => ComponentManager.Singleton.CreateInstance<IFeatureSettingProvider>(new Guid(guid))).ToArray();
            Assert.Equal(new[] { "enable-simplified-library-handling", "hide-system-libraries", "enable-repository-dialog" }, settings.Select(s => s.Id).ToArray());
            Assert.All(settings, s => Assert.Equal(new Guid("{F73F7CC2-7DA4-408f-8590-909EF6039810}"), s.GroupProvider));
            Assert.Equal(new[] { true, true, false }, settings.Select(s => s.DefaultValue).ToArray());

            string util = Util, other = Other;
            using (var project = new LibManProject())
            {
                project.Add(lmo => ((ILibManObject2)lmo).CreateManagedLibManItem(util, -1));
                project.Add(lmo =>
                {
                    ILibManItem item = ((ILibManObject2)lmo).CreateManagedLibManItem(other, -1);
                    ((IExtendedLibManItemAttributes2)item).SystemLibrary = true;
                    return item;
                });
                Assert.Equal(new[] { "Util (Acme)" }, Tree.Names(project.Open()).ToArray());
                Host.CloseViews();

                TestFeatureSettings.Values["hide-system-libraries"] = false;
                TestFeatureSettings.Values["enable-simplified-library-handling"] = false;
                try
                {
                    LibManControl editor = project.Open();
                    Assert.Equal(new[] { other, util }, Tree.Names(editor).OrderBy(n => n).ToArray());
                    Assert.Equal(3, Tree.Of(editor).Model.ColumnCount);
                }
                finally
                {
                    TestFeatureSettings.Values.Clear();
                }
            }
        }

        internal static string Strings(Type typeInAssembly, string stName)
        {
            return new System.Resources.ResourceManager("PELTELOR.ElreVia.LibManEditor.Strings", typeInAssembly.Assembly).GetString(stName);
        }
    }
}
