/*
 * Builds a read-only, two-column tree for picking a parameter. SelectParameterModel adds the root
 * nodes, and each SelectParameterNode builds its own children the first time they are read. A node
 * keeps its source object in _value and a kind tag in _type. The Children getter switches on that
 * tag to expand devices into connectors, connectors into host parameters, and parameters into
 * sub-elements, while data-element nodes stay leaves. HasChildren, ChildCount, GetChild, GetIndex
 * and SwapChildren all go through Children, so whichever is called first triggers the expansion.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    /// <summary>
    /// Tree model for choosing a parameter: two read-only columns (ID, name), with roots that are
    /// either the device parameters, the connectors of one device, or one explicit connector.
    /// </summary>
    class SelectParameterModel : AbstractTreeTableModel
    {
        internal SelectParameterModel(IDeviceObject device, IConnector connector, bool isDeviceParameter)
        {
            // Column order matters: GetValue on each node returns the ID for index 0 and the name
            // for index 1.
            UnderlyingModel.AddColumn(
                Strings.SelectParameter_Column_Id,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);
            UnderlyingModel.AddColumn(
                Strings.SelectParameter_Column_Name,
                HorizontalAlignment.Left,
                LabelTreeTableViewRenderer.NormalString,
                TextBoxTreeTableViewEditor.TextBox,
                false);

            // An explicit connector is the only root; otherwise the flag picks the root kind.
            // Parameter roots expand to sub-elements, and connector roots expand to host parameters.
            if (connector != null)
                UnderlyingModel.AddRootNode(new SelectParameterNode(null, connector));
            else if (isDeviceParameter)
            {
                // The device is only dereferenced when no connector is passed, so callers that
                // supply a connector may pass a null device.
                foreach (IParameter p in device.DeviceParameterSet)
                {
                    UnderlyingModel.AddRootNode(new SelectParameterNode(null, p));
                }
            }
            else
            {
                foreach (IConnector c in device.Connectors)
                {
                    UnderlyingModel.AddRootNode(new SelectParameterNode(null, c));
                }
            }
        }
    }

    /// <summary>
    /// Wraps one device, connector, parameter or data element, and records which one in _type so
    /// that Children knows how to expand it.
    /// </summary>
    class SelectParameterNode : ITreeTableNode
    {
        private string _id;
        private string _name;
        private SelectParameterNodeType _type;
        private object _value;

        private ITreeTableNode _parent;
        private List<ITreeTableNode> _children;

        /// <summary>
        /// A device node has no parent and an empty ID, so its ID column shows blank text.
        /// </summary>
        public SelectParameterNode(IDeviceObject device)
        {
            _parent = null;
            _id = string.Empty;
            _name = device.DeviceInfo.Name;
            _type = SelectParameterNodeType.Device;
            _value = device;
        }

        public SelectParameterNode(ITreeTableNode parent, IConnector connector)
        {
            _parent = parent;
            _id = connector.ConnectorId.ToString();
            _name = connector.VisibleInterfaceName;
            _type = SelectParameterNodeType.Connector;
            _value = connector;
        }

        public SelectParameterNode(ITreeTableNode parent, IParameter parameter)
        {
            _parent = parent;
            _id = parameter.Id.ToString();
            // The parameter must also implement IDataElement, or this cast throws
            // InvalidCastException; CreateElements relies on the same cast.
            _name = ((IDataElement)parameter).VisibleName;
            _type = SelectParameterNodeType.Parameter;
            _value = parameter;
        }

        public SelectParameterNode(ITreeTableNode parent, IDataElement element)
        {
            _parent = parent;
            _id = element.Identifier;
            _name = element.VisibleName;
            _type = SelectParameterNodeType.DataElement;
            _value = element;
        }

        public string ID
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        public object Value
        {
            get { return _value; }
        }

        public SelectParameterNodeType Type
        {
            get { return _type; }
        }

        public IList<ITreeTableNode> Children
        {
            get
            {
                // A null list means the node has not been expanded yet. The list is built once and
                // cached. For example, the first HasChildren on a connector with three host
                // parameters creates three child nodes, and later calls reuse them without
                // rereading HostParameterSet.
                if (_children == null)
                {
                    _children = new List<ITreeTableNode>();
                    switch (_type)
                    {
                        case SelectParameterNodeType.Device:
                            CreateConnectors();
                            break;
                        case SelectParameterNodeType.Connector:
                            CreateHostParameters();
                            break;
                        case SelectParameterNodeType.Parameter:
                            CreateElements();
                            break;
                        // Data-element nodes land here and keep an empty list, so HasChildren is
                        // false and they show as leaves.
                        default:
                            break;
                    }
                }
                return _children;
            }
        }

        private void CreateConnectors()
        {
            foreach (IConnector c in ((IDeviceObject)_value).Connectors)
            {
                // Passing this as the parent lets Parent walk from any child back up to its root.
                _children.Add(new SelectParameterNode(this, c));
            }
        }

        private void CreateHostParameters()
        {
            foreach (IParameter p in ((IConnector)_value).HostParameterSet)
            {
                _children.Add(new SelectParameterNode(this, p));
            }
        }

        private void CreateElements()
        {
            foreach (IDataElement e in ((IDataElement)(IParameter)_value).SubElements)
            {
                _children.Add(new SelectParameterNode(this, e));
            }
        }

        public bool HasChildren
        {
            // Even this yes/no check builds and caches the full child list.
            get { return Children.Count > 0; }
        }

        public int ChildCount
        {
            get { return Children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return Children[nIndex];
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public int GetIndex(ITreeTableNode node)
        {
            // Returns -1 when the node is not one of this node's direct children.
            return Children.IndexOf(node);
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == 0)
                return _id;
            if (nColumnIndex == 1)
                return _name;
            // Any other column index yields null rather than throwing.
            return null;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only the cached list is reordered; the underlying device collections keep their order.
        /// An index outside 0 to ChildCount-1 throws ArgumentOutOfRangeException.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            var obj = Children[nIndex1];
            Children[nIndex1] = Children[nIndex2];
            Children[nIndex2] = obj;
        }
    }
}
