using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.ComposerSequenceEditor.Tests
{
    /// <summary>
    /// The stand-in host as the program starts it (system instances, main window) with a primary project holding a
    /// sequence: the modules Sequence (the root: a slot Steps of IStep), Step (a step with a parameter Time, a reference
    /// slot Next and online variables) and Other (no step), and the instance Seq1 of Sequence with the steps Step1 and Step2.
    /// </summary>
    internal sealed class Host : IDisposable
    {
        static readonly Guid FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        internal static readonly Guid MODULE_INSTANCE_EDITOR = new Guid("{9BE8AF98-9240-4be7-B11C-416E6165AD23}");
        internal static readonly Guid MSE_SUBEDITOR = new Guid("{5762785A-E63E-4CEF-BECA-B0007CFBC99E}");
        internal static readonly Guid GUID_EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
        internal static readonly Guid GUID_EDIT_DELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

        internal const string SEQUENCE = "MODULE Sequence IMPLEMENTED_BY FB_Sequence\n"
            + "SEC std.Toplevel\nEND_SEC\n"
            + "SEC std.Slots\n SEC Slot : Steps\n  Variable := aSteps;\n  Type := IStep;\n END_SEC\nEND_SEC\n"
            + "SEC mse.Sequence\n Root := TRUE;\nEND_SEC\n";

        internal const string STEP = "MODULE Step IMPLEMENTED_BY FB_Step\n"
            + "SEC std.Parameters\n SEC Param : Time\n  Variable := tTime;\n  Default := T#1s;\n  Type := TIME;\n END_SEC\nEND_SEC\n"
            + "SEC std.Slots\n SEC Slot : Next\n  Variable := iNext;\n  Type := IStep;\n  Ownership := REFERENCE;\n  Max := 1;\n END_SEC\nEND_SEC\n"
            + "SEC mse.Sequence\n Step := TRUE;\n VisibleParams := [Time];\n VisibleRefs := [Next];\n OnlineBreakpointVar := xBrk;\n OnlineBreakpointActiveVar := xBrkAct;\nEND_SEC\n";

        static IFrame s_frame;

        internal static readonly MessageRecorder Messages = new MessageRecorder();

        public Host()
        {
            if (s_frame == null)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                s_frame = ComponentManager.Singleton.CreateInstance<IFrame>(FRAME);
                ((IEngine2)SystemInstances.Engine).SetMessageService(Messages);
            }
            Messages.Clear();
            SystemInstances.Engine.Frame = s_frame;
            foreach (IView view in s_frame.GetViews())
                s_frame.CloseView(view);
            Project = SystemInstances.Engine.Projects.CreateProject("004test_" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            App = Add(Guid.Empty, new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App");
            Pou("INTERFACE IStep\n");
            Pou("FUNCTION_BLOCK FB_Sequence\nVAR\n\taSteps : ARRAY [0..9] OF IStep;\nEND_VAR\n");
            Pou("FUNCTION_BLOCK FB_Step IMPLEMENTS IStep\nVAR_INPUT\n\ttTime : TIME;\nEND_VAR\nVAR\n\tiNext : IStep;\n\txBrk : BOOL;\n\txBrkAct : BOOL;\nEND_VAR\n");
            Pou("FUNCTION_BLOCK FB_Other\n");
            Module(SEQUENCE);
            Module(STEP);
            Module("MODULE Other IMPLEMENTED_BY FB_Other\n");
            Seq1 = Helpers.AddToplevelModule("Seq1", Repository.Find("Sequence"));
            ((ModuleInstanceObject)Get<IModuleInstanceObject>(Seq1)).Application = App;
            Step1 = AddStep("Step1", -1);
            Step2 = AddStep("Step2", -1);
        }

        public int Project { get; }

        public Guid App { get; }

        public Guid Seq1 { get; }

        public Guid Step1 { get; }

        public Guid Step2 { get; }

        public static IFrame Frame => s_frame;

        public IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        public IModuleHelpers2 Helpers => (IModuleHelpers2)ComposerHelper.Instance.ModuleHelpers;

        public IModuleRepository Repository => Helpers.GetModuleRepository();

        public void Dispose()
        {
            foreach (IView view in s_frame.GetViews())
                s_frame.CloseView(view);
            SystemInstances.Engine.Projects.GetProjectByHandle(Project)?.Close();
        }

        public Guid Add(Guid parent, IObject obj, string stName)
        {
            return ObjectMgr.AddObject(Project, parent, Guid.NewGuid(), obj, stName, -1);
        }

        public T Get<T>(Guid guid) where T : class
        {
            return ObjectMgr.GetObjectToRead(Project, guid).Object as T;
        }

        public Guid Pou(string stDeclaration)
        {
            var pou = new PELTELOR.ElreVia.StandIn.POUObject();
            ((PELTELOR.ElreVia.VarDeclObject.ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            return Add(Guid.Empty, pou, stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        }

        public Guid Module(string stDeclaration)
        {
            return Add(Guid.Empty, new ModuleDeclObject { DeclarationText = stDeclaration }, stDeclaration.Split(new[] { ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries)[1]);
        }

        /// <summary>The slot Steps of the sequence Seq1.</summary>
        public IModuleSlotObject Steps => (IModuleSlotObject)Get<IModuleInstanceObject>(Seq1).Slots.Single();

        /// <summary>A step added to the slot Steps of Seq1 at the index (-1: at the end).</summary>
        public Guid AddStep(string stName, int nIndex)
        {
            return Helpers.AddSubModuleAtIndex(stName, Repository.Find("Step"), nIndex, Steps, ObjectMgr.GetMetaObjectStub(Project, Seq1));
        }

        /// <summary>Opens Seq1 in the composer's module instance editor through the frame (which makes it the active view).</summary>
        public ModuleInstanceEditor Open()
        {
            return (ModuleInstanceEditor)s_frame.OpenEditorView(ObjectMgr.GetMetaObjectStub(Project, Seq1), MODULE_INSTANCE_EDITOR, null);
        }

        public static IModuleStepEditor Mse(ModuleInstanceEditor editor)
        {
            return (IModuleStepEditor)editor.SelectedEditor;
        }

        /// <summary>The cell of the step of the instance, as if the user had pressed the mouse on it.</summary>
        public IMSECell RightClick(IModuleStepEditor mse, Guid instance)
        {
            IMSECell cell = mse.GetSequenceStep(Get<IModuleInstanceObject>(instance)).Cell;
            mse.MSEGfxControl.RightClickedCell = (GfxCell)cell;
            return cell;
        }

        /// <summary>The names of the instances in the slot Steps of Seq1, in order.</summary>
        public string[] StepNames()
        {
            return Steps.Modules.Select(c => c.Target.InstanceName).ToArray();
        }
    }

    /// <summary>Records the messages shown (no message box); answers prompts with their default.</summary>
    internal class MessageRecorder : IMessageService3
    {
        readonly List<string> _messages = new List<string>();

        internal string[] All => _messages.ToArray();

        internal void Clear() => _messages.Clear();

        public void Error(string stMessage) => _messages.Add("Error: " + stMessage);
        public void Warning(string stMessage) => _messages.Add("Warning: " + stMessage);
        public void Information(string stMessage) => _messages.Add("Information: " + stMessage);
        public void Error(string stMessage, string stMessageKey, params object[] messageArguments) => Error(stMessage);
        public void Warning(string stMessage, string stMessageKey, params object[] messageArguments) => Warning(stMessage);
        public void Information(string stMessage, string stMessageKey, params object[] messageArguments) => Information(stMessage);

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            _messages.Add("Prompt: " + stMessage);
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            selection = new bool[items == null ? 0 : items.Length];
            return Prompt(stMessage, choice, defaultResult);
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey) => Prompt(stMessage, choice, defaultResult);
        public void ResetStoredResult(string stStoredResultKey) { }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, items, choice, defaultResult, out selection);
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult, string stStoreResultText, string stStoredResultKey, string stMessageKey, params object[] messageArguments) => Prompt(stMessage, choice, defaultResult);
    }
}
