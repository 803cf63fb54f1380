using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.InputAssistant.Tests
{
    /// <summary>
    /// The host with a primary project of a global variable list, a function block and a program (PLC_PRG), precompiled;
    /// the main window is open.
    /// </summary>
    internal class Host
    {
        static readonly Guid GUID_FRAME = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        static readonly Guid GUID_POU = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        static readonly Guid GUID_ST = new Guid("{3B83B776-FB25-43b8-99F2-3C507C9143FC}");
        static readonly Guid GUID_GVL = new Guid("{FFBFA93A-B94D-45fc-A329-229860183B1D}");
        internal static readonly Guid GUID_SERVICE = new Guid("{D2F02EDB-8505-46aa-A9FA-C12B12910F74}");
        internal static readonly Guid GUID_WATCHVARIABLES = new Guid("{5E0439CE-2CCA-4606-ABDD-05A9527695A2}");
        internal static readonly Guid GUID_VARIABLES = new Guid("{f769cd81-01ce-4a23-b68f-9da743f87fd5}");

        public Host()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            IEngine engine = SystemInstances.Engine;
            if (engine.Frame == null)
                engine.Frame = ComponentManager.Singleton.CreateInstance<IFrame>(GUID_FRAME);
            engine.Frame.Form.Show();
            ProjectHandle = engine.Projects.CreateProject("inputassistant" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            var gvl = (IGVLObject)ComponentManager.Singleton.CreateInstance(GUID_GVL);
            ((ITextVarDeclObject)gvl.Interface).TextDocument.Text = "VAR_GLOBAL\n\tgStart : BOOL; // starts the motor\nEND_VAR";
            ObjectMgr.AddObject(ProjectHandle, Guid.Empty, Guid.NewGuid(), gvl, "GVL", -1);
            AddPou("FUNCTION_BLOCK FB_Motor\nVAR_INPUT\n\tbOn : BOOL;\n\tnSpeed : INT;\nEND_VAR\nVAR_OUTPUT\n\tbRunning : BOOL;\nEND_VAR\nVAR\n\tnTicks : DINT;\nEND_VAR", "");
            PlcPrg = AddPou("PROGRAM PLC_PRG\nVAR\n\tnCounter : INT; // counts the cycles\n\tfbMotor : FB_Motor;\nEND_VAR", " := 0;");
            ((StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).Precompile(ProjectHandle, Guid.Empty);
        }

        internal static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public int ProjectHandle { get; }

        /// <summary>The program PLC_PRG (its code: " := 0;").</summary>
        public Guid PlcPrg { get; }

        public Guid AddPou(string stDeclaration, string stCode)
        {
            var pou = (IPOUObject)ComponentManager.Singleton.CreateInstance(GUID_POU);
            ((ITextVarDeclObject)pou.Interface).TextDocument.Text = stDeclaration;
            var code = (ISTImplementationObject)ComponentManager.Singleton.CreateInstance(GUID_ST);
            code.TextDocument.Text = stCode;
            pou.Implementation = (IObject)code;
            return ObjectMgr.AddObject(ProjectHandle, Guid.Empty, Guid.NewGuid(), pou, stDeclaration.Split(' ', '\n')[1], -1);
        }

        /// <summary>The category of the type guid, as the component model creates it.</summary>
        public static T Category<T>(Guid typeGuid) where T : class
        {
            return ComponentManager.Singleton.CreateInstance<T>(typeGuid);
        }

        /// <summary>The names of the items, with those below them (indented by their depth).</summary>
        public static string[] Names(IInputAssistantItem[] items, int nDepth = 0)
        {
            return items.SelectMany(i => new[] { new string(' ', nDepth) + i.QualifiedName }.Concat(Names(i.GetItems(), nDepth + 1))).ToArray();
        }

        /// <summary>When the input assistant's dialog has opened, the action works it (and closes it); the dialog is passed on.</summary>
        public static void WhenDialogOpens(Action<InputAssistantDialog> work)
        {
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                InputAssistantDialog dialog = Application.OpenForms.OfType<InputAssistantDialog>().LastOrDefault();
                if (dialog == null || !dialog.Visible)
                    return;
                timer.Stop();
                timer.Dispose();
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
        }

        public static T Find<T>(Control parent, string stName) where T : Control
        {
            return (T)parent.Controls.Find(stName, true).Single();
        }

        /// <summary>The texts of the first column of the rows of the view (the items' names).</summary>
        public static string[] Rows(TreeTableView view)
        {
            return Enumerable.Range(0, view.VisibleRowCount).Select(view.GetNodeAtRow).Select(n => ((IInputAssistantItem)n.CellValues[0]).Name).ToArray();
        }

        /// <summary>The row of the view that shows the item of the (qualified) name, its parents expanded.</summary>
        public static TreeTableViewNode Row(TreeTableView view, string stQualifiedName)
        {
            TreeTableViewNodeCollection nodes = view.Nodes;
            while (true)
            {
                TreeTableViewNode node = nodes.Cast<TreeTableViewNode>().First(n =>
                {
                    string stName = ((IInputAssistantItem)n.CellValues[0]).QualifiedName;
                    return stName == stQualifiedName || stQualifiedName.StartsWith(stName + ".");
                });
                if (((IInputAssistantItem)node.CellValues[0]).QualifiedName == stQualifiedName)
                    return node;
                node.Expand();
                nodes = node.Nodes;
            }
        }
    }
}
