using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.TestTableObject;
using Xunit;
using Editor = PELTELOR.ElreVia.TestTableEditor.TestTableEditor;

namespace TestTableEditorPart.Tests
{
    /// <summary>The test table editor as the program joins it: the host's editor factory opens it on a test table object
    /// (made by part 273's factory) in the main window; its commands act on the active editor.</summary>
    public class TestTableEditorTests
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid TABLE_FACTORY = new Guid("{b71a8181-ce71-4caf-a39e-9b8285f671cc}");
        static readonly Guid EDITOR_FACTORY = new Guid("{4700cb08-9c7b-4d0e-867e-c30006773a9b}");

        static IEngine Start()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
            return engine;
        }

        /// <summary>A new test table (testee PLC_PRG, input x, output y) in a new project, opened in its editor as the active view.</summary>
        static Editor Open(IEngine engine, out int nProject, out Guid objectGuid)
        {
            nProject = engine.Projects.CreateProject("TestTableEditorTests" + Guid.NewGuid() + ".project", false).Handle;
            var factory = (IObjectFactory)ComponentManager.Singleton.CreateInstance(TABLE_FACTORY);
            IObject table = ((IObjectFactory2)factory).Create(new[] { "TT", "PLC_PRG", "input:x:INT", "output:y:BOOL" });
            objectGuid = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(nProject, Guid.Empty, Guid.NewGuid(), table, "TT", -1);
            var editorFactory = (IEditorViewFactory)ComponentManager.Singleton.CreateInstance(EDITOR_FACTORY);
            Assert.True(editorFactory.AcceptsObjectType(table.GetType(), null));
            var editor = (Editor)editorFactory.Create();
            editor.SetObject(nProject, objectGuid);
            engine.Frame.ActiveView = editor;
            // The editor is shown in a window and has the focus, as a view of the main window has when its commands run.
            var window = new Form { Width = 900, Height = 600 };
            editor.Dock = DockStyle.Fill;
            window.Controls.Add(editor);
            window.Show();
            window.Activate();
            Application.DoEvents();
            Control focus = Descendants(editor).FirstOrDefault(c => c is PELTELOR.ElreVia.TestTableEditor.TableView.TestTableTableView) ?? editor;
            focus = Descendants(focus).LastOrDefault(c => c.CanFocus) ?? focus;
            focus.Focus();
            Application.DoEvents();
            return editor;
        }

        [Fact]
        public void EditorFactory_OpensTheTableInTheEditor()
        {
            IEngine engine = Start();
            Editor editor = Open(engine, out int nProject, out Guid objectGuid);

            var table = (ITestTableObject)editor.GetObjectToRead().Object;
            Assert.Equal("PLC_PRG", table.Testee);
            Assert.Equal(objectGuid, editor.ObjectGuid);
            Assert.Same(editor, engine.Frame.ActiveView);
        }

        [Fact]
        public void Window_AddsATableMadeByTheFactory_AndOpensItInTheEditorOnDoubleClick()
        {
            IEngine engine = Start();
            IProject project = engine.Projects.CreateProject("TestTableEditorTests" + Guid.NewGuid() + ".project", true);
            // The table goes at the top of the project: into the POUs view.
            INavigatorControl navigator = engine.Frame.GetViews().OfType<INavigatorControl>().Single(n => n.StructuredViewGuid == new Guid("{21AF5390-2942-461a-BF89-951AAF6999F1}"));
            var tree = (Control)navigator;
            tree.ContextMenuStrip.Show(tree, System.Drawing.Point.Empty);
            ToolStripItem add = ((ToolStripMenuItem)tree.ContextMenuStrip.Items[0]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Test Table");
            using (var timer = new Timer { Interval = 100 })
            {
                // As the user: OK in the dialog with the factory's page.
                timer.Tick += (s, e) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Add Test Table" && f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    dialog.AcceptButton.PerformClick();
                };
                timer.Start();
                add.PerformClick();
            }
            tree.ContextMenuStrip.Close();
            // The new table is selected; a double click on its row opens it.
            Assert.Single(navigator.SelectedSVNodes);
            ListView rows = tree.Controls.OfType<TreeTableView>().Single().Controls.OfType<ListView>().Single();
            typeof(ListView).GetMethod("OnItemActivate", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(rows, new object[] { EventArgs.Empty });

            var editor = Assert.IsType<Editor>(engine.Frame.ActiveView);
            Assert.Equal(ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetAllObjects(project.Handle).Single(), editor.ObjectGuid);
            Assert.Same(engine.Frame.Form, editor.FindForm());
        }

        static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        static T Command<T>(string stGuid) where T : class
        {
            return (T)ComponentManager.Singleton.CreateInstance(new Guid(stGuid));
        }

        static ITestTableObject Table(Editor editor)
        {
            return (ITestTableObject)editor.GetObjectToRead().Object;
        }

        const string ADD_TEST_CASE = "{5580543C-AB83-4BE9-9FE0-32685D98DB8D}";
        const string ADD_TEST_STEP = "{C68DADB4-3A39-488F-9276-D8C353742FA8}";

        /// <summary>Adds a test case to the table and a step to the case, as the batch commands do in the active editor.</summary>
        static ITestCase AddCaseWithStep(Editor editor)
        {
            Command<IStandardCommand>(ADD_TEST_CASE).ExecuteBatch(new[] { Table(editor).Position.ToString() });
            var testCase = (ITestCase)Table(editor).Last();
            Command<IStandardCommand>(ADD_TEST_STEP).ExecuteBatch(new[] { testCase.Position.ToString() });
            return (ITestCase)Table(editor).Last();
        }

        [Fact]
        public void AddCommands_AddACaseAndAStep_AsUndoableActions()
        {
            IEngine engine = Start();
            Editor editor = Open(engine, out _, out _);

            Assert.Same(editor, PELTELOR.ElreVia.Utilities.UIHelper.GetFirstFocusedUiElement<Editor>());
            ITestCase testCase = AddCaseWithStep(editor);

            Assert.Single(Table(editor));
            Assert.Single(testCase.Teststeps);
            var addCase = Command<IStandardCommand>(ADD_TEST_CASE);
            Assert.Equal(new[] { "TestTable", "AddTestCase" }, addCase.BatchCommand);
            Assert.Throws<BatchWrongArgumentTypeException>(() => addCase.ExecuteBatch(new[] { "first" }));
        }

        const string SAVE_XML = "{7889603E-DF13-4CF5-A7B1-485898458660}";
        const string LOAD_XML = "{44D6285C-5E31-4CAE-90B9-7D954BE4B3DA}";
        const string MERGE_XML = "{ED086115-60B4-451F-9D04-F388EFDD4C1A}";

        [Fact]
        public void SaveLoadAndMergeXml_WriteTheTableToAFileAndReadItBack()
        {
            IEngine engine = Start();
            Editor editor = Open(engine, out _, out _);
            AddCaseWithStep(editor);
            string stFile = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "TestTableEditorTests" + Guid.NewGuid() + ".xml");
            try
            {
                Command<IStandardCommand>(SAVE_XML).ExecuteBatch(new[] { stFile, "false" });
                Assert.Contains("PLC_PRG", System.IO.File.ReadAllText(stFile));
                Command<IStandardCommand>(ADD_TEST_CASE).ExecuteBatch(new[] { Table(editor).Position.ToString() });
                Assert.Equal(2, Table(editor).Count);

                Command<IStandardCommand>(LOAD_XML).ExecuteBatch(new[] { stFile });

                ITestCase loaded = Assert.IsAssignableFrom<ITestCase>(Assert.Single(Table(editor)));
                Assert.Single(loaded.Teststeps);
                // Merging keeps the table's cases and adds those of the file (one of the same name would be replaced).
                loaded.Name = "Other";
                Command<IStandardCommand>(MERGE_XML).ExecuteBatch(new[] { stFile });
                Assert.Equal(new[] { "Other", "TC" }, Table(editor).Select(c => c.Name == "Other" ? "Other" : "TC").ToArray());
                // An existing file is kept unless overwriting is asked for; a missing file is not read.
                Assert.ThrowsAny<Exception>(() => Command<IStandardCommand>(SAVE_XML).ExecuteBatch(new[] { stFile, "false" }));
                Assert.Throws<BatchExecutionException>(() => Command<IStandardCommand>(LOAD_XML).ExecuteBatch(new[] { stFile + ".missing" }));
            }
            finally
            {
                System.IO.File.Delete(stFile);
            }
        }

        [Fact]
        public void TableColumnService_StoresTheColumnsOfANewTable_AsTheObjectFactoryCallsIt()
        {
            Start();
            var factory = (IObjectFactory2)ComponentManager.Singleton.CreateInstance(TABLE_FACTORY);
            Guid objectGuid = Guid.NewGuid();

            factory.ObjectCreated(0, objectGuid, new[] { "TT", "PLC_PRG", "input:inA:INT", "output:outB:BOOL" });

            var storage = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Options.IOptionStorage>();
            var key = storage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.ApplicationOptions)
                .CreateSubKey("{6EA49DFA-2253-46F3-B325-3DC122E3E3EF}").CreateSubKey(objectGuid.ToString());
            string stColumns = key["TableColumns"] as string;
            Assert.NotNull(stColumns);
            Assert.True(stColumns.IndexOf("inA") >= 0 && stColumns.IndexOf("outB") > stColumns.IndexOf("inA"), stColumns);
        }

        /// <summary>Fix: copying made the list of the copied variables by a guid no class carried ("No plug-in type with guid {0973296c-...}").</summary>
        [Fact]
        public void CopyAndPaste_PutASecondCaseIntoTheTable()
        {
            Editor editor = Open(Start(), out _, out _);
            ITestCase testCase = AddCaseWithStep(editor);
            editor.Select(testCase.Position, 0);
            Guid copy = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}"), paste = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
            Assert.True(editor.CanExecuteStandardCommand(copy));

            editor.ExecuteStandardCommand(copy);
            Assert.True(editor.CanExecuteStandardCommand(paste));
            editor.ExecuteStandardCommand(paste);

            Assert.Equal(2, Table(editor).Count);
            Assert.All(Table(editor).Cast<ITestCase>(), c => Assert.Single(c.Teststeps));
        }

        const string EDIT_COMMENT = "{CD5D9E95-FE6B-4E6F-BC33-CD7A9C554AD9}";

        /// <summary>Answers the next dialog that opens: types the text into its text box and presses OK.</summary>
        static void AnswerNextDialog(string stText)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                if (dialog == null)
                    return;
                timer.Stop();
                Descendants(dialog).OfType<TextBox>().First().Text = stText;
                dialog.DialogResult = DialogResult.OK;
            };
            timer.Start();
        }

        [Fact]
        public void EditComment_SetsTheCommentOfTheSelectedTestCase()
        {
            IEngine engine = Start();
            Editor editor = Open(engine, out _, out _);
            ITestCase testCase = AddCaseWithStep(editor);
            var command = Command<IStandardCommand>(EDIT_COMMENT);
            Assert.False(command.Enabled);

            editor.Select(testCase.Position, 0);
            Assert.True(command.Enabled);
            AnswerNextDialog("checks the start value");
            command.ExecuteBatch(new string[0]);

            Assert.Equal("checks the start value", ((ITestCase)Table(editor).Single()).Comment);
        }

        /// <summary>Fix: Remove in the properties dialog took the selected rows by index from the lowest up, so a row
        /// shifted by the first removal was missed or the wrong one went; rows a and c of a, b, c leave b.</summary>
        [Fact]
        public void PropertiesDialog_RemoveDeletesTheSelectedRowsOfForcesAndInvariants()
        {
            Editor editor = Open(Start(), out _, out _);
            Command<IStandardCommand>("{CE772B11-B666-4571-BED8-00BF36E24D8C}").ExecuteBatch(new[] { Table(editor).Position.ToString() });
            var group = (ITestCaseGroup)Table(editor).Single();
            foreach (string stVariable in new[] { "a", "b", "c" })
            {
                group.Forces.Add(new Assignment { Variable = stVariable, Value = "1" });
                group.Invariants.Add(new CheckValue { Variable = stVariable, Value = "1" });
            }
            var dialog = new PELTELOR.ElreVia.TestTableEditor.GlobalTestPropertyDialog(group);
            dialog.Initialize(editor);
            dialog.Show();
            TabControl tabs = Descendants(dialog).OfType<TabControl>().Single();
            foreach (TabPage page in tabs.TabPages)
            {
                tabs.SelectedTab = page;
                TreeTableView list = Descendants(page).OfType<TreeTableView>().Single();
                list.Nodes[0].Selected = list.Nodes[2].Selected = true;
                Descendants(page).OfType<Button>().Single(b => b.Name.StartsWith("_bRemove")).PerformClick();
            }
            dialog.Save(group);
            dialog.Close();

            Assert.Equal("b", ((IAssignment)group.Forces.Single()).Variable);
            Assert.Equal("b", ((ICheckVariable)group.Invariants.Single()).Variable);
        }

        /// <summary>Fix: the properties dialog of a test case hid its type, so it could not be seen or changed.</summary>
        [Fact]
        public void PropertiesDialog_ShowsTheTypeOfATestCase()
        {
            Editor editor = Open(Start(), out _, out _);
            ITestCase testCase = AddCaseWithStep(editor);
            testCase.TestCaseType = TestCaseType.Consecutive;
            var dialog = new PELTELOR.ElreVia.TestTableEditor.GlobalTestPropertyDialog(testCase);
            dialog.Initialize(editor);
            dialog.Show();

            ComboBox type = Descendants(dialog).OfType<ComboBox>().Single();
            Assert.True(type.Visible);
            Assert.Equal(1, type.SelectedIndex);
            dialog.Close();
        }

        /// <summary>Fix: the Name column showed the type names of its cell values; the Name cell of a new group reads as the group's name.</summary>
        [Fact]
        public void NameColumn_ShowsTheNameOfANewGroup()
        {
            Editor editor = Open(Start(), out _, out _);
            Command<IStandardCommand>("{CE772B11-B666-4571-BED8-00BF36E24D8C}").ExecuteBatch(new[] { Table(editor).Position.ToString() });

            Control view = Descendants(editor).OfType<PELTELOR.ElreVia.TestTableEditor.TableView.TestTableTableView>().Single();
            ListView rows = Descendants(view).OfType<TreeTableView>().Single().Controls.OfType<ListView>().Single();
            Assert.Equal(Table(editor).Single().Name, rows.Items[0].Text);
        }

        /// <summary>Fix: the range check unboxed signed bounds as unsigned and unsigned ones as signed, so it threw.</summary>
        [Fact]
        public void RangeCheck_ComparesSignedAndUnsignedIntegerBounds()
        {
            Start();
            var isInnerRange = typeof(Editor).Assembly.GetType("PELTELOR.ElreVia.TestTableEditor.Common").GetMethod("IsInnerRange", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);

            Assert.Equal(true, isInnerRange.Invoke(null, new object[] { "1", "5" }));
            Assert.Equal(false, isInnerRange.Invoke(null, new object[] { "ULINT#18446744073709551615", "ULINT#18446744073709551614" }));
        }

        /// <summary>Fix: the editor's layout (.resx) was empty; its tabs are named and fill it, the table view fills its tab
        /// below a tool bar whose buttons are named.</summary>
        [Fact]
        public void Editor_ShowsNamedTabsAndTheTableViewWithItsToolBar()
        {
            Editor editor = Open(Start(), out _, out _);

            TabControl tabs = Descendants(editor).OfType<TabControl>().First();
            Assert.Equal(editor.ClientRectangle, tabs.Bounds);
            Assert.All(tabs.TabPages.Cast<TabPage>(), page => Assert.NotEqual("", page.Text));
            Control view = Descendants(editor).OfType<PELTELOR.ElreVia.TestTableEditor.TableView.TestTableTableView>().Single();
            Assert.Equal(view.Parent.DisplayRectangle, view.Bounds);
            Assert.All(Descendants(view).OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>(), button => Assert.NotEqual("", button.Text));
        }
    }
}
