// Written for this build (family code, from its callers in 091's parameter search): the device editor's tree of parameter groups and parameters.
using System.Collections.Generic;
using System.Linq;
using ALDARIO.ParameterModel;
using PELTELOR.ElreVia.Controls.Controls;

namespace ALDARIO.Combivis.Base.DeviceEditor.ViewModel
{
    /// <summary>A named group of device parameters (e.g. "00.2 Security parameter").</summary>
    public class DeviceParameterGroup
    {
        public DeviceParameterGroup(string fullName, IEnumerable<IKEBDeviceParameter> parameters)
        {
            FullName = fullName;
            Parameters = parameters.ToList();
        }

        public string FullName { get; private set; }

        public IList<IKEBDeviceParameter> Parameters { get; private set; }
    }

    /// <summary>The model of a device editor page: one root node per group, one child per parameter.</summary>
    public class TreeTableModelDeviceParameter
    {
        private readonly List<TreeTableNodeDeviceParameter> _groupNodes = new List<TreeTableNodeDeviceParameter>();

        public TreeTableModelDeviceParameter(ALDARIOParamListEditorPage editorPage)
        {
            EditorPage = editorPage;
        }

        public ALDARIOParamListEditorPage EditorPage { get; private set; }

        public void Load(IEnumerable<DeviceParameterGroup> groups)
        {
            _groupNodes.Clear();
            foreach (var group in groups)
            {
                var groupNode = new TreeTableNodeDeviceParameter(null, group, null);
                foreach (var parameter in group.Parameters)
                {
                    groupNode.AddChild(new TreeTableNodeDeviceParameter(groupNode, null, parameter));
                }
                _groupNodes.Add(groupNode);
            }
        }

        public IList<TreeTableNodeDeviceParameter> GetGroupNodes()
        {
            return _groupNodes.ToList();
        }
    }

    /// <summary>A row of the device editor's tree: a group (ParameterGroup set) or a parameter (Parameter set).</summary>
    public class TreeTableNodeDeviceParameter : ITreeTableNode
    {
        private readonly List<TreeTableNodeDeviceParameter> _children = new List<TreeTableNodeDeviceParameter>();
        private readonly TreeTableNodeDeviceParameter _parent;

        public TreeTableNodeDeviceParameter(TreeTableNodeDeviceParameter parent, DeviceParameterGroup group, IKEBDeviceParameter parameter)
        {
            _parent = parent;
            ParameterGroup = group;
            Parameter = parameter;
        }

        public DeviceParameterGroup ParameterGroup { get; private set; }

        public IKEBDeviceParameter Parameter { get; private set; }

        internal void AddChild(TreeTableNodeDeviceParameter child) { _children.Add(child); }

        public ITreeTableNode Parent { get { return _parent; } }
        public bool HasChildren { get { return _children.Count > 0; } }
        public int ChildCount { get { return _children.Count; } }
        public ITreeTableNode GetChild(int nIndex) { return _children[nIndex]; }
        public int GetIndex(ITreeTableNode node) { return _children.IndexOf(node as TreeTableNodeDeviceParameter); }
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            var tmp = _children[nIndex1]; _children[nIndex1] = _children[nIndex2]; _children[nIndex2] = tmp;
        }
        public object GetValue(int nColumnIndex) { return ParameterGroup != null ? ParameterGroup.FullName : Parameter?.ToString(); }
        public void SetValue(int nColumnIndex, object value) { }
        public bool IsEditable(int nColumnIndex) { return false; }
    }
}
