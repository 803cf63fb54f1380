using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.BrowserCommands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;
using Xunit;
using LegacyView = PELTELOR.ElreVia.LegacyCrossReferenceView.CrossReferenceView;

// Both views' tests start the one host of the process: they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CrossReferenceView.Tests
{
    /// <summary>A browser-like view in front: it names a symbol and the object it was selected in.</summary>
    public class SelectionView : UserControl, IView, IBrowserCommandsTarget
    {
        public string SelectedName;
        public Guid ObjectGuid;

        public bool GetSelectionForCrossReferenceCommand(ref string stSelectedName, ref Guid objectGuid)
        {
            stSelectedName = SelectedName;
            objectGuid = ObjectGuid;
            return SelectedName != null;
        }
    }

    public class LegacyCrossReferenceViewTests
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_LEGACY_VIEWFACTORY = new Guid("{9642A0A0-11C3-4090-998F-03CB7E33B921}");
        static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        static readonly Guid GUID_ST = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");

        IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
        Guid _plcPrg, _fbMotor;

        /// <summary>Starts the host with its window and a primary project of three POUs, precompiled.</summary>
        IFrame StartWithProject()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            int nProject = SystemInstances.Engine.Projects.CreateProject("legacycrossref" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            _plcPrg = AddPou(nProject, "PROGRAM PLC_PRG\nVAR\n\tnCounter : INT;\n\tfbMotor : FB_Motor;\nEND_VAR", "nCounter := nCounter + 1;\nfbMotor(bOn := TRUE);");
            _fbMotor = AddPou(nProject, "FUNCTION_BLOCK FB_Motor\nVAR_INPUT\n\tbOn : BOOL;\nEND_VAR\nVAR\n\tnCounter : INT;\nEND_VAR", "IF bOn THEN\n\tnCounter := 0;\nEND_IF");
            AddPou(nProject, "PROGRAM Other_PRG\nVAR\n\tx : INT;\nEND_VAR", "x := PLC_PRG.nCounter;");
            ((LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Precompile(nProject, Guid.Empty);
            IFrame frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            SystemInstances.Engine.Frame = frame;
            frame.Form.Show();
            Application.DoEvents();
            return frame;
        }

        Guid AddPou(int nProject, string stDeclaration, string stCode)
        {
            var pou = (IPOUObject)ComponentManager.Singleton.CreateInstance(GUID_POU);
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            var code = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(GUID_ST);
            code.TextDocument.Text = stCode;
            pou.Implementation = (IObject)code;
            Guid guid = Guid.NewGuid();
            ObjectMgr.AddObject(nProject, Guid.Empty, guid, pou, stDeclaration.Split(' ', '\n')[1], -1);
            return guid;
        }

        /// <summary>Runs "browse legacycrossreferences" on the name selected in a view in front; the legacy view it opened.</summary>
        static LegacyView Browse(IFrame frame, string stName, Guid objectGuid)
        {
            frame.ActiveView = new SelectionView { SelectedName = stName, ObjectGuid = objectGuid };
            var command = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "browse", "legacycrossreferences" });
            command.ExecuteBatch(new string[0]);
            return (LegacyView)frame.GetViews(GUID_LEGACY_VIEWFACTORY).Last();
        }

        /// <summary>The rows of the list (variable, access, scope, location).</summary>
        static string[] Rows(LegacyView view)
        {
            TreeTableView tree = (TreeTableView)view.Controls.Find("_treeTableView", true).Single();
            return Enumerable.Range(0, tree.VisibleRowCount).Select(tree.GetNodeAtRow).Select(tree.GetModelNode)
                .Select(n => string.Join("|", n.GetValue(1), n.GetValue(2), n.GetValue(4), n.GetValue(6))).ToArray();
        }

        [Fact]
        public void BrowseCommand_ListsTheUsesOfTheVariableAsKnownWhereItWasSelected_AndCountsThemInTheMessages()
        {
            IFrame frame = StartWithProject();

            LegacyView view = Browse(frame, "nCounter", _fbMotor);

            Assert.Equal(new[]
            {
                "nCounter|Declaration|Local|Line 6, Column 2 (Decl)",
                "nCounter|Write|Local|Line 2, Column 2 (Impl)",
            }, Rows(view));
            IMessageStorage storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
            IMessage count = storage.Categories.SelectMany(storage.GetMessages).Last();
            Assert.Equal("2 cross reference(s) to 'nCounter' found", count.Text);
        }

        [Fact]
        public void BrowseCommand_WithAnArgumentThatIsNoGuid_IsRefused_AndWithTwoArgumentsToo()
        {
            StartWithProject();
            var command = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "browse", "legacycrossreferences" });

            Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "no guid" }));
            Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "a", "b" }));
        }

        [Fact]
        public void AnUnknownName_ListsNothing_AndTheMessagesOfAnEarlierSearchGiveWayToACountOfNone()
        {
            IFrame frame = StartWithProject();
            Browse(frame, "nCounter", _plcPrg);

            LegacyView view = Browse(frame, "nothing_of_that_name", _plcPrg);

            Assert.Empty(Rows(view));
            IMessageStorage storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
            IMessage[] messages = storage.Categories.SelectMany(storage.GetMessages).Where(m => m.Text.Contains("cross reference(s)")).ToArray();
            Assert.Equal("0 cross reference(s) to 'nothing_of_that_name' found", messages.Single().Text);
        }
    }
}
