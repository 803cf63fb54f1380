using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

// The tests share the host and its windows: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PELTELOR.ElreVia.AutoDeclare.Tests
{
    /// <summary>
    /// The host with a primary project of a global variable list, a function block FB_Motor and a program PLC_PRG,
    /// precompiled; the main window is open.
    /// </summary>
    internal class Host
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        static readonly Guid GUID_ST = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
        static readonly Guid GUID_GVL = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
        internal static readonly Guid GUID_SERVICE = new Guid("{6E2568C1-9E75-4f9e-891B-A13CEE274F51}");

        public Host(string stProgramDeclaration = "PROGRAM PLC_PRG\nVAR\n\tnCounter : INT;\nEND_VAR")
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            engine.Frame.Form.Show();
            ProjectHandle = engine.Projects.CreateProject("autodeclare" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var gvl = (IGVLObject)ComponentManager.Singleton.CreateInstance(GUID_GVL);
            ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = "VAR_GLOBAL\n\tgStart : BOOL;\nEND_VAR";
            Gvl = ObjectMgr.AddObject(ProjectHandle, Guid.Empty, Guid.NewGuid(), gvl, "GVL", -1);
            AddPou("FUNCTION_BLOCK FB_Motor\nVAR_INPUT\n\tbOn : BOOL;\nEND_VAR", "");
            PlcPrg = AddPou(stProgramDeclaration, "");
            Precompile();
        }

        internal static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public int ProjectHandle { get; }

        public Guid PlcPrg { get; }

        public Guid Gvl { get; }

        public void Precompile()
        {
            ((StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Precompile(ProjectHandle, Guid.Empty);
        }

        public Guid AddPou(string stDeclaration, string stCode)
        {
            var pou = (IPOUObject)ComponentManager.Singleton.CreateInstance(GUID_POU);
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            var code = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(GUID_ST);
            code.TextDocument.Text = stCode;
            pou.Implementation = (IObject)code;
            return ObjectMgr.AddObject(ProjectHandle, Guid.Empty, Guid.NewGuid(), pou, stDeclaration.Split(' ', '\n')[1], -1);
        }

        /// <summary>The declaration text of the POU or list.</summary>
        public string Declaration(Guid objectGuid)
        {
            IObject obj = ObjectMgr.GetObjectToRead(ProjectHandle, objectGuid).Object;
            object declaration = obj is IPOUObject pou ? pou.Interface : ((IGVLObject)obj).Interface;
            return ((ITextVarDeclObject)declaration).TextDocument.Text;
        }

        /// <summary>When the auto-declare dialog has opened, the action works it (and closes it if still open).</summary>
        public static void WhenDialogOpens(Action<AutoDeclareDialog> work)
        {
            WhenDialogsOpen(1, work);
        }

        /// <summary>The action works each of the next dialogs (at most that many); disposing the timer stops it.</summary>
        public static Timer WhenDialogsOpen(int nCount, Action<AutoDeclareDialog> work)
        {
            var timer = new Timer { Interval = 50 };
            AutoDeclareDialog last = null;
            timer.Tick += (sender, e) =>
            {
                AutoDeclareDialog dialog = Application.OpenForms.OfType<AutoDeclareDialog>().LastOrDefault();
                if (dialog == null || !dialog.Visible || dialog == last)
                    return;
                last = dialog;
                if (--nCount == 0)
                {
                    timer.Stop();
                    timer.Dispose();
                }
                try
                {
                    work(dialog);
                }
                finally
                {
                    if (dialog.Visible)
                        dialog.Close();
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
