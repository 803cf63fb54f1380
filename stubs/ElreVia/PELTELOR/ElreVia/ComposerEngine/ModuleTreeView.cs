// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleTreeView: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The composer's view of the module instances of the primary project (its toplevel instances and their slots) as a tree.</summary>
    public class ModuleTreeView : UserControl, IView, INavigatorControl
    {
        internal static readonly Guid GUID = new Guid("{1B602951-1910-457d-B59E-5453FF202F68}");

        readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill };

        public ModuleTreeView()
        {
            Controls.Add(_tree);
            Refill();
        }

        public Guid StructuredViewGuid
        {
            get { return GUID; }
        }

        /// <summary>Shows the module instances as they are now.</summary>
        public void Refill()
        {
            _tree.Nodes.Clear();
            IProject primary = SystemInstances.Engine.Projects.PrimaryProject;
            if (primary == null)
                return;
            IObjectManager objectMgr = SystemInstances.ObjectMgr;
            foreach (Guid guid in objectMgr.GetAllObjects(primary.Handle))
            {
                IMetaObjectStub stub = objectMgr.GetMetaObjectStub(primary.Handle, guid);
                if (stub.ParentObjectGuid == Guid.Empty && typeof(IModuleInstanceObject).IsAssignableFrom(stub.ObjectType))
                    _tree.Nodes.Add(Node(objectMgr, stub));
            }
        }

        static TreeNode Node(IObjectManager objectMgr, IMetaObjectStub stub)
        {
            var node = new TreeNode(stub.Name) { Tag = stub.ObjectGuid };
            foreach (Guid child in stub.SubObjectGuids)
                node.Nodes.Add(Node(objectMgr, objectMgr.GetMetaObjectStub(stub.ProjectHandle, child)));
            return node;
        }
    }
}
