using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VarDeclObject;

// The tests share the host and its windows: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.ExtractFunction.Tests
{
    /// <summary>The host with a primary project holding one POU of structured text; the main window is open.</summary>
    internal class Host
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        static readonly Guid GUID_ST = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
        internal static readonly Guid GUID_COMMAND = new Guid("{AF7938BE-E59D-4998-83A9-4C85F67DEF23}");

        public Host(string stDeclaration, string stCode)
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            engine.Frame.Form.Show();
            ProjectHandle = engine.Projects.CreateProject("extract" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var pou = (IPOUObject)ComponentManager.Singleton.CreateInstance(GUID_POU);
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            var code = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(GUID_ST);
            code.TextDocument.Text = stCode;
            pou.Implementation = (IObject)code;
            Pou = ObjectMgr.AddObject(ProjectHandle, Guid.Empty, Guid.NewGuid(), pou, stDeclaration.Split(' ', '\n')[1], -1);
        }

        internal static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public int ProjectHandle { get; }

        public Guid Pou { get; }

        public ExtractFunctionCommand Command => (ExtractFunctionCommand)ComponentManager.Singleton.CreateInstance(GUID_COMMAND);

        /// <summary>The command as the batch words "refactor extractfunction" find it.</summary>
        public static ExtractFunctionCommand BatchCommand =>
            (ExtractFunctionCommand)SystemInstances.Engine.CommandManager.GetBatchCommand(new[] { "refactor", "extractfunction" });

        ITextDocument Code(Guid objectGuid) => ((ISTImplementationObject)Part(objectGuid, false)).TextDocument;

        /// <summary>The implementation (or the declaration) of the POU or method.</summary>
        IObject Part(Guid objectGuid, bool bInterface)
        {
            IObject obj = ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid).Object;
            var method = obj as MethodObject.IPOUMethodObject;
            return method != null ? (bInterface ? method.Interface : method.Implementation) : bInterface ? ((IPOUObject)obj).Interface : ((IPOUObject)obj).Implementation;
        }

        public string CodeText(Guid objectGuid) => Code(objectGuid).Text;

        public string DeclarationText(Guid objectGuid) =>
            ((ITextVarDeclObject)Part(objectGuid, true)).TextDocument.Text;

        /// <summary>Adds a method (of structured text) below the POU.</summary>
        public Guid AddMethod(string stDeclaration, string stCode)
        {
            var method = (MethodObject.IPOUMethodObject)ComponentManager.Singleton.CreateInstance(new Guid("{F8A58466-D7F6-439f-BBB8-D4600E41D099}"));
            ((ITextVarDeclObject)method.Interface).TextDocument.Text = stDeclaration;
            var code = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(GUID_ST);
            code.TextDocument.Text = stCode;
            method.Implementation = (IObject)code;
            return ObjectMgr.AddObject(ProjectHandle, Pou, Guid.NewGuid(), method, stDeclaration.Split(' ', '\n')[1], -1);
        }

        /// <summary>The batch arguments selecting the text of the POU's code (its first occurrence).</summary>
        public string[] Selection(string stSelected, Guid objectGuid = default(Guid))
        {
            objectGuid = objectGuid == Guid.Empty ? Pou : objectGuid;
            ITextDocument document = Code(objectGuid);
            int nOffset = document.Text.IndexOf(stSelected, StringComparison.Ordinal);
            int nLine = document.FindLineByOffset(nOffset);
            long nPosition = PositionHelper.CombinePosition(document.GetLineId(nLine), (short)(nOffset - document.GetLineStartOffset(nLine)));
            return new[] { ProjectHandle.ToString(), objectGuid.ToString(), nPosition.ToString(), stSelected.Length.ToString() };
        }

        /// <summary>The precompile context of the project (brought up to date, as the command does).</summary>
        public Core.LanguageModel.IPreCompileContext2 PreCompileContext
        {
            get
            {
                var languageModelMgr = ComponentManager.Singleton.GetSystemInstance<Core.LanguageModel.ILanguageModelManager>();
                ((Core.LanguageModel.ILanguageModelManager29)languageModelMgr).FinishPrecompileChecks();
                return (Core.LanguageModel.IPreCompileContext2)languageModelMgr.GetPrecompileContext(Guid.Empty);
            }
        }

        /// <summary>The range of the selection (see <see cref="Selection"/>).</summary>
        public SourceRange Range(string stSelected)
        {
            string[] arguments = Selection(stSelected);
            return new SourceRange(long.Parse(arguments[2]), int.Parse(arguments[3]));
        }

        /// <summary>The text of the POU's code in the range.</summary>
        public string TextOf(SourceRange range)
        {
            ITextDocument document = Code(Pou);
            long nLineId;
            short nOffset;
            PositionHelper.SplitPosition(range.Position, out nLineId, out nOffset);
            return document.GetText(document.GetLineStartOffset(document.FindLineById(nLineId)) + nOffset, range.Length);
        }

        /// <summary>The objects of the project other than the POU (e.g. the extracted function).</summary>
        public Guid[] Others => ObjectMgr.GetAllObjects(ProjectHandle).Where(g => g != Pou && ObjectMgr.GetObjectToRead(ProjectHandle, g).Object is IPOUObject).ToArray();

        /// <summary>When a form of that type has opened, the action works it (and closes it if still open).</summary>
        public static Timer WhenOpens<T>(Action<T> work) where T : Form
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().LastOrDefault();
                if (form == null || !form.Visible)
                    return;
                timer.Stop();
                timer.Dispose();
                try
                {
                    work(form);
                }
                finally
                {
                    if (form.Visible)
                        form.Close();
                }
            };
            timer.Start();
            return timer;
        }

        public static T Find<T>(Control parent, string stName) where T : Control
        {
            return (T)parent.Controls.Find(stName, true).Single();
        }
    }
}
