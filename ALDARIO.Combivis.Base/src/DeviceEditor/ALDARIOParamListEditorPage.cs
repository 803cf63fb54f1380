// Written for this build (family code, from its callers in 091's parameter search): a device editor page listing the device's parameters by group.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ALDARIO.Combivis.Base.DeviceEditor.ViewModel;
using PELTELOR.ElreVia.Controls.Controls;

namespace ALDARIO.Combivis.Base.DeviceEditor
{
    /// <summary>A page of the device editor: a tree of parameter groups and their parameters (<see cref="DeviceParameterModel"/>).</summary>
    public class ALDARIOParamListEditorPage : UserControl, IKEBDeviceEditorPage
    {
        private readonly Dictionary<ITreeTableNode, TreeTableViewNode> _viewNodes = new Dictionary<ITreeTableNode, TreeTableViewNode>();

        public ALDARIOParamListEditorPage(ALDARIODeviceEditor editor, string pageName)
        {
            Editor = editor;
            PageName = pageName;
            DeviceParameterModel = new TreeTableModelDeviceParameter(this);
        }

        /// <summary>Raised after the page has loaded its tree again.</summary>
        public event EventHandler TreeReloaded;

        public ALDARIODeviceEditor Editor { get; private set; }

        public string PageName { get; private set; }

        public TreeTableModelDeviceParameter DeviceParameterModel { get; private set; }

        /// <summary>Loads the groups into the model and tells the listeners.</summary>
        public void ReloadTree(IEnumerable<DeviceParameterGroup> groups)
        {
            _viewNodes.Clear();
            DeviceParameterModel.Load(groups);
            TreeReloaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The view row of a model node (null when the page shows no row for it).</summary>
        public TreeTableViewNode GetViewNode(ITreeTableNode node)
        {
            TreeTableViewNode viewNode;
            return node != null && _viewNodes.TryGetValue(node, out viewNode) ? viewNode : null;
        }
    }
}
