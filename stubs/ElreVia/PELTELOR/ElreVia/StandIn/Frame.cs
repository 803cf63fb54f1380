// Stand-in of the host (IDE core) type Frame: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The frame of the stand-in host: its main window, created by the launcher under this type guid.</summary>
    [TypeGuid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}")]
    public class Frame : IFrame17, IFrame5, IFrame11
    {
        readonly MainWindow _window;

        public Frame()
        {
            _window = new MainWindow((Engine)SystemInstances.Engine, this);
            // The main window's message list is the message view, open from the start; so are the navigators of the
            // devices and the POUs view (when a loaded plug-in makes them), with the host's actions on them.
            this.OpenView(TypeGuidAttribute.FromType(typeof(MessageViewFactory)).Guid);
            foreach (System.Guid navigatorGuid in new[] { StructuredView.GUID_DEVICES, StructuredView.GUID_POUS })
                if (ComponentManager.Singleton.IsPlugInTypeExisting(navigatorGuid))
                    NavigatorActions.Attach(this.OpenView(navigatorGuid));
            // The editors of a project close with it (before its objects go).
            Core.Objects.ProjectClosingEventHandler closing = (sender, e) => CloseEditorViews(e.ProjectHandle);
            SystemInstances.ObjectMgr.ProjectClosing += closing;
            _window.Disposed += (sender, e) => SystemInstances.ObjectMgr.ProjectClosing -= closing;
        }

        /// <summary>Closes the open editor views whose editor shows an object of the project.</summary>
        void CloseEditorViews(int nProjectHandle)
        {
            foreach (IEditorView view in this.GetEditorViews())
                if (view.Editor != null && view.Editor.ProjectHandle == nProjectHandle)
                    this.CloseView(view);
        }

        public Form Form
        {
            get { return _window; }
        }

        public event ViewEventHandler ViewClosed;

        /// <summary>Raised when the active view changes: a view opened or given the focus becomes the active one; when the active one closes, none is.</summary>
        public event System.EventHandler ActiveViewChanged;

        internal void OnActiveViewChanged()
        {
            ActiveViewChanged?.Invoke(this, System.EventArgs.Empty);
        }

        internal void OnViewClosed(IView view)
        {
            ViewClosed?.Invoke(this, new ViewEventArgs(view));
        }

        public event ViewEventHandler ViewOpened;

        /// <summary>Raised by CloseView before the view closes; a handler may cancel.</summary>
        public event ViewCancelEventHandler ViewClosing;

        /// <summary>Asks the ViewClosing handlers; true when one cancelled.</summary>
        internal bool OnViewClosing(IView view)
        {
            var e = new ViewCancelEventArgs(view);
            ViewClosing?.Invoke(this, e);
            return e.Cancel;
        }

        /// <summary>The factory and instance name the view was opened with; null for a view this frame did not open.</summary>
        public IViewInfo GetViewInfo(IView view)
        {
            return FrameViews.GetViewInfo(this, view);
        }

        internal void OnViewOpened(IView view)
        {
            ViewOpened?.Invoke(this, new ViewEventArgs(view));
        }

        /// <summary>The stand-in's views are docked in the main window: none floats.</summary>
        public System.Drawing.Rectangle GetFloatingRectangle(IView view, bool bScreenCoordinates)
        {
            return System.Drawing.Rectangle.Empty;
        }
    }
}
