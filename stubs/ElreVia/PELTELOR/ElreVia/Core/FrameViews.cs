// Stand-in of the host (IDE core) type FrameViews: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    /// <summary>
    /// The views of a frame. They are members of IFrame as the parts call them; IFrame itself has
    /// an implementer in the repository without them (168's main window), so they are extension
    /// members that work on any frame: the open views are kept per frame. They are in the
    /// namespace PELTELOR.ElreVia.Core, which the callers import, not all of them Core.Views.
    /// </summary>
    public static class FrameViews
    {
        /// <summary>Opens a new view made by the factory; <paramref name="prepare"/> (when given) is told the view before it is shown.</summary>
        static IView Open(IFrame frame, Guid factoryGuid, string stInstanceName, Action<IView> prepare)
        {
            object factory = ComponentManager.Singleton.CreateInstance(factoryGuid);
            // An editor view factory makes an editor view (a view too, when it is a control of the frame).
            IView view = factory is IEditorViewFactory editorFactory ? editorFactory.Create() as IView : ((IViewFactory)factory).Create();
            prepare?.Invoke(view);
            OpenViews views = Of(frame);
            lock (views)
            {
                views.Views.Add(new KeyValuePair<Guid, IView>(factoryGuid, view));
                if (view != null)
                    views.InstanceNames[view] = stInstanceName;
            }
            Control control = view as Control;
            if (control != null && frame.Form != null)
            {
                control.Dock = DockStyle.Fill;
                ((frame.Form as PELTELOR.ElreVia.Controls.MainWindow)?.ViewParent(view) ?? frame.Form).Controls.Add(control);
                control.BringToFront();
            }
            // A view that gets the focus (a click in it) becomes the active view.
            if (control != null)
                control.Enter += (sender, e) => frame.ActiveView = view;
            (frame as PELTELOR.ElreVia.StandIn.Frame)?.OnViewOpened(view);
            frame.ActiveView = view;
            return view;
        }

        static readonly ConditionalWeakTable<IFrame, OpenViews> s_views = new ConditionalWeakTable<IFrame, OpenViews>();

        class OpenViews
        {
            public readonly List<KeyValuePair<Guid, IView>> Views = new List<KeyValuePair<Guid, IView>>();
            /// <summary>The instance name each view was opened with.</summary>
            public readonly Dictionary<IView, string> InstanceNames = new Dictionary<IView, string>();
            public IView Active;
        }

        static OpenViews Of(IFrame frame)
        {
            if (frame == null)
                throw new ArgumentNullException("frame");
            return s_views.GetValue(frame, f => new OpenViews());
        }

        /// <summary>The factory and instance name of a view the frame opened; null for another view.</summary>
        internal static IViewInfo GetViewInfo(IFrame frame, IView view)
        {
            OpenViews views = Of(frame);
            lock (views)
            {
                foreach (KeyValuePair<Guid, IView> open in views.Views)
                {
                    if (open.Value == view)
                    {
                        views.InstanceNames.TryGetValue(view, out string instanceName);
                        return new PELTELOR.ElreVia.StandIn.ViewInfo(open.Key, instanceName);
                    }
                }
            }
            return null;
        }

        extension(IFrame frame)
        {
            /// <summary>Opens the object in the editor of that view factory (no instance name).</summary>
            public IEditorView OpenEditorView(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub objectStub, Guid editorFactoryGuid)
            {
                return frame.OpenEditorView(objectStub, editorFactoryGuid, null);
            }

            /// <summary>
            /// Shows a context menu at the point of the control with the loaded commands of the category (all of them for
            /// Guid.Empty) that the filter lets through; choosing one runs it as the window's menus do (a command cancelled
            /// while it asks for its arguments runs nothing).
            /// </summary>
            public void DisplayContextMenu(Guid commandCategory, object reserved, ContextMenuFilterCallback filter, Control control, System.Drawing.Point point)
            {
                if (control == null)
                    return;
                var menu = new ContextMenuStrip();
                foreach (Guid commandGuid in ComponentManager.Singleton.PlugInCache.GetTypes(typeof(PELTELOR.ElreVia.Core.Commands.ICommand).FullName))
                {
                    if (filter != null && !filter(commandGuid))
                        continue;
                    var command = SystemInstances.Engine.CommandManager.GetCommand(commandGuid);
                    if (command == null || (commandCategory != Guid.Empty && command.Category != commandCategory))
                        continue;
                    menu.Items.Add(command.Name ?? commandGuid.ToString(), null, (s, e) => (frame.Form as PELTELOR.ElreVia.Controls.MainWindow)?.Run(command));
                }
                if (menu.Items.Count > 0)
                    menu.Show(control, point);
            }

            /// <summary>The frame's view and editor view factories.</summary>
            public IViewFactoryManager ViewFactoryManager
            {
                get { return new PELTELOR.ElreVia.StandIn.ViewFactoryManager(); }
            }

            /// <summary>
            /// The active view (the one opened last or that got the focus last); a view that is a control is brought to the
            /// front (its tab selected) and given the focus (when the window shows it). The stand-in frame raises ActiveViewChanged when it changes.
            /// </summary>
            public IView ActiveView
            {
                get { return Of(frame).Active; }
                set
                {
                    OpenViews views = Of(frame);
                    bool bChanged = views.Active != value;
                    views.Active = value;
                    Control control = value as Control;
                    if (control != null)
                    {
                        control.BringToFront();
                        // A view on a tab of the main window: its tab is selected.
                        if (control.Parent is TabPage page && page.Parent is TabControl tabs)
                            tabs.SelectedTab = page;
                        if (!control.ContainsFocus)
                            control.Focus();
                    }
                    if (bChanged)
                        (frame as PELTELOR.ElreVia.StandIn.Frame)?.OnActiveViewChanged();
                }
            }

            /// <summary>The open views that the factory of that type guid created.</summary>
            public IView[] GetViews(Guid factoryGuid)
            {
                OpenViews views = Of(frame);
                lock (views)
                {
                    return views.Views.Where(v => v.Key == factoryGuid).Select(v => v.Value).ToArray();
                }
            }

            /// <summary>All open views.</summary>
            public IView[] GetViews()
            {
                OpenViews views = Of(frame);
                lock (views)
                {
                    return views.Views.Select(v => v.Value).ToArray();
                }
            }

            /// <summary>
            /// Closes the open view (unless a ViewClosing handler cancels): it leaves the main window (a control is disposed, with its tab) and the
            /// stand-in frame raises ViewClosed.
            /// </summary>
            public void CloseView(IView view)
            {
                OpenViews views = Of(frame);
                lock (views)
                {
                    if (!views.Views.Any(v => v.Value == view))
                        return;
                }
                if ((frame as PELTELOR.ElreVia.StandIn.Frame)?.OnViewClosing(view) == true)
                    return;
                bool bWasActive;
                lock (views)
                {
                    if (views.Views.RemoveAll(v => v.Value == view) == 0)
                        return;
                    views.InstanceNames.Remove(view);
                    bWasActive = views.Active == view;
                    if (bWasActive)
                        views.Active = null;
                }
                Control control = view as Control;
                if (control != null)
                {
                    Control parent = control.Parent;
                    parent?.Controls.Remove(control);
                    control.Dispose();
                    // The view's tab in the main window goes with it.
                    if (parent is TabPage)
                        parent.Dispose();
                }
                (frame as PELTELOR.ElreVia.StandIn.Frame)?.OnViewClosed(view);
                if (bWasActive)
                    (frame as PELTELOR.ElreVia.StandIn.Frame)?.OnActiveViewChanged();
            }

            /// <summary>
            /// Opens a new view made by the factory of that type guid; a view that is a control is
            /// shown in the main window.
            /// </summary>
            /// <summary>Opens (or brings to the front) the view of the factory, without an instance name.</summary>
            public IView OpenView(Guid factoryGuid)
            {
                return frame.OpenView(factoryGuid, null);
            }

            public IView OpenView(Guid factoryGuid, string stInstanceName)
            {
                return Open(frame, factoryGuid, stInstanceName, null);
            }

            /// <summary>
            /// Opens the object in the editor made by the view factory of that type guid (Guid.Empty: the object's default
            /// editor, as the view factory manager names it), as the host's frame does: an editor of that factory already open
            /// on the object becomes the active view; a new one is given the object (its SetObject, a member of the host's
            /// editor that the stand-in's IEditor leaves out) and reads it (Reload) before it is shown. Null when no loaded
            /// editor opens the object's type, and when the editor's class can't load here (WPF does not run under Mono):
            /// that is reported in the message store.
            /// </summary>
            public IEditorView OpenEditorView(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub objectStub, Guid editorFactoryGuid, string stInstanceName)
            {
                if (objectStub == null)
                    throw new ArgumentNullException("objectStub");
                Guid factoryGuid = editorFactoryGuid != Guid.Empty ? editorFactoryGuid : frame.ViewFactoryManager.GetDefaultEditorViewFactory(objectStub.ObjectType, objectStub.EmbeddedObjectTypes);
                if (factoryGuid == Guid.Empty)
                    return null;
                IEditorView open = frame.GetEditorViews(objectStub).FirstOrDefault(v => GetViewInfo(frame, v)?.FactoryGuid == factoryGuid);
                if (open != null)
                {
                    frame.ActiveView = open;
                    return open;
                }
                try
                {
                    return Open(frame, factoryGuid, stInstanceName, view =>
                    {
                        object editor = (object)(view as IEditorView)?.Editor ?? view;
                        editor?.GetType().GetMethod("SetObject", new[] { typeof(int), typeof(Guid) })?.Invoke(editor, new object[] { objectStub.ProjectHandle, objectStub.ObjectGuid });
                        editor?.GetType().GetMethod("Reload", Type.EmptyTypes)?.Invoke(editor, null);
                    }) as IEditorView;
                }
                catch (TypeLoadException ex)
                {
                    PELTELOR.ElreVia.StandIn.EventHandlerCalls.ReportError(string.Format("The editor of '{0}' can't be opened: {1}", objectStub.Name, ex.Message));
                    return null;
                }
            }
        }
    }
}
