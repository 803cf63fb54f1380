using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;
using View = PELTELOR.ElreVia.CrossReferenceView.CrossReferenceView;

namespace CrossReferenceView.Tests
{
    public class CrossReferenceViewTests
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_VIEWFACTORY = new Guid("{2DB0A98A-C05D-41c7-99E6-B6D97D45AF55}");
        static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        static readonly Guid GUID_ST = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");

        IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
        ISTImplementationObject _plcPrgCode;

        /// <summary>Starts the host with its window and a primary project of three POUs, precompiled.</summary>
        IFrame StartWithProject()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            int nProject = SystemInstances.Engine.Projects.CreateProject("crossref" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            _plcPrgCode = AddPou(nProject, "PROGRAM PLC_PRG\nVAR\n\tnCounter : INT; // counts the cycles\n\tfbMotor : FB_Motor;\n\tbStart AT %IX0.0 : BOOL;\nEND_VAR",
                "nCounter := nCounter + 1;\nfbMotor(bOn := bStart);");
            AddPou(nProject, "FUNCTION_BLOCK FB_Motor\nVAR_INPUT\n\tbOn : BOOL;\nEND_VAR\nVAR\n\tnCounter : INT;\nEND_VAR", "IF bOn THEN\n\tnCounter := 0;\nEND_IF");
            AddPou(nProject, "PROGRAM Other_PRG\nVAR\n\tx : INT;\nEND_VAR", "x := PLC_PRG.nCounter;\nIF %IX0.0 THEN x := 0; END_IF");
            ((LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Precompile(nProject, Guid.Empty);
            IFrame frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            SystemInstances.Engine.Frame = frame;
            frame.Form.Show();
            Application.DoEvents();
            return frame;
        }

        ISTImplementationObject AddPou(int nProject, string stDeclaration, string stCode)
        {
            var pou = (IPOUObject)ComponentManager.Singleton.CreateInstance(GUID_POU);
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            var code = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(GUID_ST);
            code.TextDocument.Text = stCode;
            pou.Implementation = (IObject)code;
            ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), pou, stDeclaration.Split(' ', '\n')[1], -1);
            return code;
        }

        static ToolStripMenuItem MenuItem(IFrame frame, string stText) => frame.Form.MainMenuStrip.Items.OfType<ToolStripMenuItem>()
            .SelectMany(menu => menu.DropDownItems.OfType<ToolStripMenuItem>()).Single(i => i.Text == stText);

        static T Find<T>(Control parent, string stName) where T : Control => (T)parent.Controls.Find(stName, true).Single();

        /// <summary>Types the symbol in the view and presses its find button; the rows found (POU, variable, access, location).</summary>
        static string[] Search(View view, string stSymbol)
        {
            Find<ComboBox>(view, "_comboName").Text = stSymbol;
            Find<Button>(view, "_btnFindCrossRefs").PerformClick();
            TreeTableView tree = Find<TreeTableView>(view, "_treeTableView");
            return Enumerable.Range(0, tree.VisibleRowCount).Select(tree.GetNodeAtRow).Select(tree.GetModelNode)
                .Select(n => string.Join("|", n.GetValue(1), n.GetValue(2), n.GetValue(3), n.GetValue(6))).ToArray();
        }

        [Fact]
        public void Search_ListsTheDeclarationAndEveryUseOfTheSymbolAcrossTheProject()
        {
            IFrame frame = StartWithProject();
            MenuItem(frame, "Cross References").PerformClick();
            var view = (View)frame.GetViews(GUID_VIEWFACTORY).Single();

            string[] rows = Search(view, "nCounter");

            Assert.Equal(new[]
            {
                "PLC_PRG|nCounter|Declaration|Line 3, Column 2 (Decl)",
                "PLC_PRG|nCounter|Write|Line 1, Column 1 (Impl)",
                "PLC_PRG|nCounter|Read|Line 1, Column 13 (Impl)",
                "Other_PRG|nCounter|Read|Line 1, Column 14 (Impl)",
                "FB_Motor|nCounter|Declaration|Line 6, Column 2 (Decl)",
                "FB_Motor|nCounter|Write|Line 2, Column 2 (Impl)",
            }, rows);
        }

        [Fact]
        public void Search_LeavesOutTheNodesThatAFilterPlugInRemoves()
        {
            IFrame frame = StartWithProject();
            var view = (View)frame.OpenView(GUID_VIEWFACTORY, null);
            ObjectFilter.HiddenObject = "Other_PRG";
            try
            {
                string[] rows = Search(view, "nCounter");

                Assert.Equal(5, rows.Length);
                Assert.DoesNotContain(rows, r => r.StartsWith("Other_PRG|"));
            }
            finally
            {
                ObjectFilter.HiddenObject = null;
            }
        }

        [Fact]
        public void SearchForADirectAddress_ListsTheVariableDeclaredAtIt_AndTheCodeThatNamesTheAddress()
        {
            IFrame frame = StartWithProject();
            var view = (View)frame.OpenView(GUID_VIEWFACTORY, null);

            string[] rows = Search(view, "%IX0.0");

            Assert.Equal(new[]
            {
                "PLC_PRG|bStart|Declaration|Line 5, Column 2 (Decl)",
                "PLC_PRG|bStart|Read|Line 2, Column 16 (Impl)",
                "Other_PRG||Read|Line 2, Column 4 (Impl)",
            }, rows);
        }

        [Fact]
        public void F4_OpensTheEditorOfTheNextOccurrenceAndSelectsIt()
        {
            IFrame frame = StartWithProject();
            var view = (View)frame.OpenView(GUID_VIEWFACTORY, null);
            Search(view, "nCounter");
            TestEditor.Selections.Clear();

            bool bHandled = view.HandleKeyDown(new KeyEventArgs(Keys.F4));

            Assert.True(bHandled);
            long nLineId = _plcPrgCode.TextDocument.GetLineId(0);
            Assert.Equal(Tuple.Create(PositionHelper.CombinePosition(nLineId, 0), "nCounter".Length), TestEditor.Selections.Single());
        }

        [Fact]
        public void Print_PaintsTheCrossReferencesFoundOnAPage()
        {
            IFrame frame = StartWithProject();
            var view = (View)frame.OpenView(GUID_VIEWFACTORY, null);
            Search(view, "fbMotor");
            var printable = (IPrintableObject)Find<TreeTableView>(view, "_treeTableView").Model;

            int nConsumed;
            bool bMorePages;
            using (var page = new Bitmap(800, 1100))
            using (Graphics g = Graphics.FromImage(page))
                bMorePages = printable.CreatePrintPainter(false).PrintPage(g, new Rectangle(40, 40, 720, 1020), out nConsumed);

            Assert.Equal("Print Cross References of 'fbMotor' ", printable.Caption);
            Assert.False(bMorePages);
            Assert.True(nConsumed > 0);
        }

        [Fact]
        public void PrintSelection_PrintsASelectedRootThatFollowsAnExpandedRoot()
        {
            IFrame frame = StartWithProject();
            var view = (View)frame.OpenView(GUID_VIEWFACTORY, null);
            Search(view, "nCounter");
            TreeTableView tree = Find<TreeTableView>(view, "_treeTableView");
            var printable = (IPrintableObject)tree.Model;
            tree.DeselectAll();
            int nHeaderOnly = PrintedHeight(printable.CreatePrintPainter(true));

            // Rows 1 to 3 are the children of the expanded first root; row 4 is the second root.
            TreeTableViewNode secondRoot = tree.GetNodeAtRow(4);
            Assert.Equal("FB_Motor", tree.GetModelNode(secondRoot).GetValue(1));
            Assert.Null(secondRoot.Parent);
            secondRoot.Selected = true;

            Assert.True(PrintedHeight(printable.CreatePrintPainter(true)) > nHeaderOnly);
        }

        static int PrintedHeight(IPrintPainter painter)
        {
            int nConsumed;
            using (var page = new Bitmap(800, 1100))
            using (Graphics g = Graphics.FromImage(page))
                painter.PrintPage(g, new Rectangle(40, 40, 720, 1020), out nConsumed);
            return nConsumed;
        }

        [Fact]
        public void Print_AfterAPouOfTheListWasRemoved_PrintsItsRowsWithoutPouAndObjectName()
        {
            IFrame frame = StartWithProject();
            var view = (View)frame.OpenView(GUID_VIEWFACTORY, null);
            Search(view, "nCounter");
            int nProject = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            TreeTableView tree = Find<TreeTableView>(view, "_treeTableView");
            ITreeTableNode row = tree.GetModelNode(tree.GetNodeAtRow(3));
            Assert.Equal("Other_PRG", row.GetValue(1));

            ObjectMgr.RemoveObject(nProject, ObjectMgr.GetAllObjects(nProject, "Other_PRG").Single());

            Assert.True(PrintedHeight(((IPrintableObject)tree.Model).CreatePrintPainter(false)) > 0);
            Assert.Equal(new object[] { string.Empty, "Line 1, Column 14 (Impl)", string.Empty }, new[] { row.GetValue(1), row.GetValue(6), row.GetValue(7) });
        }

        [Fact]
        public void BrowseCommand_WithNothingSelectedInAnEditor_ShowsNoView_AndRefusesArguments()
        {
            IFrame frame = StartWithProject();
            var command = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "browse", "crossreferences" });

            MenuItem(frame, "Cross References...").PerformClick();

            Assert.Empty(frame.GetViews(GUID_VIEWFACTORY));
            Assert.False(command.IsVisible(true));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
        }
    }
}
