// Written for this build: the toolbox view (not shipped) that CalleTiaManager hands to the frame; a WinForms view hosting the WPF toolbox.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ToolBox;
using PelreLin.FenlaRex.EvvoLia.Itf;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// The toolbox view: a WinForms control (the frame docks it) that hosts the WPF toolbox (CalleTiaWrapper) in an element host,
    /// and the control that fills the tree for the editor in front. The WPF content is built when it is first needed (the view is
    /// shown, items are asked for), so that the view can be made and opened where WPF is not at hand.
    /// </summary>
    public class CalleTiaForm : UserControl, IEvvoLia
    {
        // Held as plain controls/objects: the element host and the WPF wrapper are made only by BuildContent.
        private Control _host;
        private object _wrapper;
        private CalleTiaControl _calleTiaControl;

        public CalleTiaForm()
        {
            Name = "CalleTiaForm";
            Text = Resources.Resources.CALLETIA_VIEW_NAME;
        }

        /// <summary>The caption of the view.</summary>
        public string Caption => Resources.Resources.DIADESIGNER_AX_TEXT;

        /// <summary>The WPF toolbox hosted by the view.</summary>
        public CalleTiaWrapper CalleTiaWrapper
        {
            get
            {
                EnsureContent();
                return (CalleTiaWrapper)_wrapper;
            }
        }

        /// <summary>The control that fills the tree and runs the toolbox's commands.</summary>
        public CalleTiaControl CalleTiaControl
        {
            get
            {
                EnsureContent();
                return _calleTiaControl;
            }
        }

        /// <summary>The editor in front when the items were last asked for.</summary>
        public IEditorView EditorViewInFront { get; private set; }

        /// <summary>Set when the objects of the project changed: the next InitItems rebuilds the POU items of every editor type.</summary>
        public bool ItemsDirty { get; set; }

        /// <summary>Fills the tree with the items of the editor in front (the toolbox item providers given).</summary>
        public void InitItems(IHasToolBoxItems[] htbi)
        {
            EditorViewInFront = APEnvironment.Engine.Frame?.EditorViewInFront;
            CalleTiaControl control = CalleTiaControl;
            if (ItemsDirty)
            {
                var dirty = new Dictionary<string, bool>();
                foreach (string editorType in control.DirtyState.Keys)
                    dirty[editorType] = true;
                control.SetDirtyState(dirty);
                ItemsDirty = false;
            }
            control.BuildItems(htbi, EditorViewInFront);
        }

        /// <summary>Shows the tree, or hides it when the editor in front takes no toolbox items.</summary>
        public void ShowContent(bool show)
        {
            if (_host != null)
                _host.Visible = show;
        }

        /// <summary>The toolbox item providers of the editor in front: its implementation editor, and that editor's editor object.</summary>
        public static IHasToolBoxItems[] GetActiveHTBIs(IView editorViewInFront)
        {
            var result = new List<IHasToolBoxItems>();
            IEditorView editorView = EditorIdentificationHelper.GetEditor<IEditorView>(editorViewInFront);
            if (editorView == null)
                return result.ToArray();
            if (editorView.Editor is IHasToolBoxItems editorItems)
                result.Add(editorItems);
            if (editorView is IHasToolBoxItems viewItems && !result.Contains(viewItems))
                result.Add(viewItems);
            return result.ToArray();
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            EnsureContent();
        }

        private void EnsureContent()
        {
            if (_wrapper == null)
                BuildContent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuildContent()
        {
            var wrapper = new CalleTiaWrapper();
            wrapper.Initialize();
            var host = new System.Windows.Forms.Integration.ElementHost
            {
                Dock = DockStyle.Fill,
                Name = Resources.Resources.ELEMENTHOST_AUTONAMTION_NAME,
                Child = wrapper
            };
            Controls.Add(host);
            _host = host;
            _wrapper = wrapper;
            _calleTiaControl = new CalleTiaControl(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _wrapper != null)
            {
                _calleTiaControl?.Dispose();
                ReleaseContent();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseContent()
        {
            ((CalleTiaWrapper)_wrapper).Release();
            _wrapper = null;
        }
    }
}
