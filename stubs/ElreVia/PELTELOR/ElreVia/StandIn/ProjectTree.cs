// Stand-in of the host (IDE core) project tree of the main window: a plain replacement so the parts compile and run; not the real host.
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The tree of the primary project's objects. The selected node is the project's selected node (for the commands
    /// that act on it). The context menu adds an object made by one of the loaded object factories that accept the
    /// selected node as parent below it (at the top when none is selected; the object manager may still refuse it); a
    /// double click opens the object in the editor of the loaded editor view factory that accepts its type. Errors go to
    /// the message service.
    /// </summary>
    internal class ProjectTree : TreeView
    {
        IProjectStructure _structure;
        bool _bRebuildPending;

        public ProjectTree()
        {
            HideSelection = false;
            ContextMenuStrip = new ContextMenuStrip();
            ContextMenuStrip.Opening += OnContextMenuOpening;
            SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            Watch(SystemInstances.Engine.Projects.PrimaryProject);
        }

        static IProject PrimaryProject
        {
            get { return SystemInstances.Engine.Projects.PrimaryProject; }
        }

        void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            Watch(newProject);
        }

        void Watch(IProject project)
        {
            if (_structure != null)
                _structure.Changed -= OnStructureChanged;
            _structure = project == null ? null : SystemInstances.ObjectMgr.GetProjectStructure(project.Handle);
            if (_structure != null)
                _structure.Changed += OnStructureChanged;
            RequestRebuild();
        }

        void OnStructureChanged(object sender, PSChangedEventArgs e)
        {
            RequestRebuild();
        }

        /// <summary>Rebuilds the tree once the window's pending messages are handled (a tree not shown yet, once it is).</summary>
        void RequestRebuild()
        {
            if (IsDisposed || _bRebuildPending)
                return;
            _bRebuildPending = true;
            if (IsHandleCreated)
                BeginInvoke(new Action(RebuildPending));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RebuildPending();
        }

        void RebuildPending()
        {
            if (!_bRebuildPending || IsDisposed)
                return;
            _bRebuildPending = false;
            Rebuild();
        }

        /// <summary>Fills the tree with the project's objects; the object selected before stays selected.</summary>
        void Rebuild(Guid selectedGuid = default(Guid))
        {
            if (selectedGuid == Guid.Empty)
                selectedGuid = (SelectedNode?.Tag as IPSNode)?.ObjectGuid ?? Guid.Empty;
            BeginUpdate();
            Nodes.Clear();
            if (_structure != null)
                Add(Nodes, _structure.GetNodes(), selectedGuid);
            ExpandAll();
            EndUpdate();
        }

        void Add(TreeNodeCollection nodes, IPSNode[] psNodes, Guid selectedGuid)
        {
            foreach (IPSNode psNode in psNodes)
            {
                var node = new TreeNode(psNode.GetName(false)) { Tag = psNode };
                nodes.Add(node);
                Add(node.Nodes, psNode.GetNodes(), selectedGuid);
                if (psNode.ObjectGuid == selectedGuid)
                    SelectedNode = node;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            var node = e.Node?.Tag as ISVNode;
            if (PrimaryProject != null)
                PrimaryProject.SelectedSVNodes = node == null ? new ISVNode[0] : new[] { node };
        }

        /// <summary>
        /// A right click selects the node under the mouse (on no node, none: an object is then added at the top), before
        /// the context menu opens (under Mono it opens before the button is released) and after the focus it takes.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Right)
                SelectedNode = GetNodeAt(e.Location);
        }

        void OnContextMenuOpening(object sender, CancelEventArgs e)
        {
            ContextMenuStrip.Items.Clear();
            if (PrimaryProject == null)
            {
                e.Cancel = true;
                return;
            }
            var add = new ToolStripMenuItem("Add Object");
            Guid parentGuid = (SelectedNode?.Tag as IPSNode)?.ObjectGuid ?? Guid.Empty;
            IObject parent = parentGuid == Guid.Empty ? null : SystemInstances.ObjectMgr.GetObjectToRead(PrimaryProject.Handle, parentGuid).Object;
            foreach (IObjectFactory factory in SystemInstances.ObjectMgr.ObjectFactoryManager.Factories.Where(f => MainWindow.SafeGet(() => f.AcceptsParentObject(parent), false))
                .OrderBy(f => Name(f), StringComparer.CurrentCultureIgnoreCase))
            {
                IObjectFactory f = factory;
                add.DropDownItems.Add(Name(f), null, (s, a) => Report(() => AddObject(f)));
            }
            ContextMenuStrip.Items.Add(add);
        }

        static string Name(IObjectFactory factory)
        {
            return MainWindow.SafeGet(() => factory.Name, null) ?? factory.GetType().Name;
        }

        /// <summary>
        /// Asks for the new object's settings (the factory's wizard page and its name), makes the object with the
        /// factory, adds it below the selected node and tells the factory; the new object is selected.
        /// </summary>
        void AddObject(IObjectFactory factory)
        {
            int nProjectHandle = PrimaryProject.Handle;
            Guid parentGuid = (SelectedNode?.Tag as IPSNode)?.ObjectGuid ?? Guid.Empty;
            string stBaseName = MainWindow.SafeGet(() => factory.ObjectBaseName, null) ?? Name(factory);
            string stName = SystemInstances.ObjectMgr.GetUniqueName(nProjectHandle, parentGuid, factory.Namespace, stBaseName, out Guid _);
            Guid objectGuid;
            using (var dialog = new AddObjectDialog(factory, stName))
            {
                // The factory reads its wizard page, which the dialog holds until it is disposed.
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
                    return;
                IObject obj = factory.Create();
                objectGuid = SystemInstances.ObjectMgr.AddObject(nProjectHandle, parentGuid, Guid.NewGuid(), obj, dialog.ObjectName, -1);
                factory.ObjectCreated(nProjectHandle, objectGuid);
            }
            Rebuild(objectGuid);
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseDoubleClick(e);
            var node = e.Node?.Tag as IPSNode;
            if (node != null)
                Report(() => Open(node));
        }

        /// <summary>
        /// Brings the object's open editor to the front, else opens the object in the editor of the editor view factory
        /// that accepts its type (the frame gives the editor its object).
        /// </summary>
        static void Open(IPSNode node)
        {
            IFrame frame = SystemInstances.Engine.Frame;
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            IEditorView view = frame.GetEditorViews().FirstOrDefault(v => v.Editor != null && v.Editor.ProjectHandle == stub.ProjectHandle && v.Editor.ObjectGuid == stub.ObjectGuid);
            if (view == null)
            {
                Guid factoryGuid = frame.ViewFactoryManager.GetDefaultEditorViewFactory(stub.ObjectType, stub.EmbeddedObjectTypes);
                if (factoryGuid == Guid.Empty)
                    throw new InvalidOperationException(string.Format("No loaded editor opens the object '{0}' ({1}).", stub.Name, stub.ObjectType));
                view = FrameViews.OpenEditorViewOnObject(frame, stub, factoryGuid);
            }
            frame.ActiveView = view;
        }

        static void Report(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                SystemInstances.Engine.MessageService.Error(((ex as TargetInvocationException)?.InnerException ?? ex).Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (SystemInstances.EngineOrNull != null)
                    SystemInstances.EngineOrNull.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
                if (_structure != null)
                    _structure.Changed -= OnStructureChanged;
            }
            base.Dispose(disposing);
        }
    }
}
