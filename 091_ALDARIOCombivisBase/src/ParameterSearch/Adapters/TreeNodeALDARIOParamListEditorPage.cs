/*
 * Presents one device editor page as a node in the search tree, with one
 * TreeNodeIKEBParameterGroup child per group node of the page's DeviceParameterModel. The
 * constructor subscribes to the page's TreeReloaded event before building the children. On each
 * reload the children are rebuilt and this node is removed from the open search results view.
 * Selection and showing work through the WinForms TabPage and TabControl that host the page.
 */
namespace ALDARIO.Combivis.Base.ParameterSearch.Adapters {
    using ALDARIO.Search.Interfaces;
    using DeviceEditor;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Views; using PELTELOR.ElreVia.Core;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System;
    using System.Windows.Forms;

    public class TreeNodeALDARIOParamListEditorPage : ITreeNode
    {
        private TreeNodeALDARIODeviceEditor _parent;
        private ALDARIOParamListEditorPage _editorPage;

        private static readonly Guid GUID_SEARCHRESULTSDISPLAYVIEW = new Guid("{BBD51775-58BD-4114-88DC-BF4BF0043344}");

        /// <summary>
        /// Kept as one list instance for the node's lifetime: loadChildren clears and refills it
        /// rather than replacing it.
        /// </summary>
        private List<ITreeNode> _children = new List<ITreeNode>();

        public TreeNodeALDARIOParamListEditorPage(TreeNodeALDARIODeviceEditor parent, ALDARIOParamListEditorPage editorPage)
        {
            _parent = parent;
            _editorPage = editorPage;

            _editorPage.TreeReloaded += _editorPage_TreeReloaded;

            loadChildren();
        }

        /// <summary>
        /// The children are recreated as new node objects here, so any search results that still
        /// point at this page are removed from the first view found for the search results GUID; if
        /// no such view is open, only the children are rebuilt.
        /// </summary>
        private void _editorPage_TreeReloaded(object sender, EventArgs e)
        {
            loadChildren();

            IView[] views = PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.GetViews(GUID_SEARCHRESULTSDISPLAYVIEW);
            if (views.Length > 0)
            {
                ((ALDARIO.Combivis.Base.ParameterSearch.Views.SearchResultsDisplayView)views[0]).RemoveNodes(new List<ITreeNode>() { this }, true);
            }
        }

        private void loadChildren()
        {
            _children.Clear();


            // Each group node must be a TreeTableNodeDeviceParameter, because the foreach casts
            // every element to that type.
            foreach (ALDARIO.Combivis.Base.DeviceEditor.ViewModel.TreeTableNodeDeviceParameter node in _editorPage.DeviceParameterModel.GetGroupNodes())
            {
                _children.Add(new TreeNodeIKEBParameterGroup(this, node, _editorPage.DeviceParameterModel));
            }
        }

        #region IConfigurableObjectTreeNode Members

        public string Caption
        {
            get
            {
                return _editorPage.PageName;
            }
        }

        public ITreeNode Parent
        {
            get
            {
                return _parent;
            }
        }

        /// <summary>
        /// Wraps the live list without copying it, so a collection handed out earlier will show the
        /// children rebuilt after a reload.
        /// </summary>
        public ReadOnlyCollection<ITreeNode> Children
        {
            get
            {
                return new ReadOnlyCollection<ITreeNode>(_children);
            }
        }

        public bool IsCaptionVisible
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True only when the page sits directly in a TabPage whose parent is a TabControl and that
        /// tab is the selected one; any other hosting gives false.
        /// </summary>
        public bool IsSelected()
        {
            TabPage tabPage = _editorPage.Parent as TabPage;
            TabControl tabControl = (tabPage != null) ? tabPage.Parent as TabControl : null;
            if ((tabPage != null) && (tabControl != null))
            {
                return (tabControl.SelectedTab == tabPage);
            }

            return false;
        }

        public void Select()
        {
        }

        public void Unselect()
        {
        }

        /// <summary>
        /// Brings the page forward by selecting its tab; nothing happens if the page is not hosted
        /// in a TabPage inside a TabControl.
        /// </summary>
        public void Show()
        {
            TabPage tabPage = _editorPage.Parent as TabPage;
            TabControl tabControl = (tabPage != null) ? tabPage.Parent as TabControl : null;
            if ((tabPage != null) && (tabControl != null))
            {
                tabControl.SelectedTab = tabPage;
            }
        }

        #endregion
    
    
    }
}
