// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (a row of the install results in the repository dialog).
using System;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>A result of an installation: a message (with its tooltip) and how it went.</summary>
    internal class DeviceInstallNode : ITreeTableNode
    {
        readonly DeviceInstallNode _parent;
        readonly LList<DeviceInstallNode> _children = new LList<DeviceInstallNode>();

        public DeviceInstallNode(DeviceInstallNode parent, string stMessage, string stTooltip, DeviceDescriptionMessageSeverity severity)
        {
            _parent = parent;
            Message = stMessage;
            Tooltip = stTooltip;
            Severity = severity;
        }

        public string Message { get; }

        public string Tooltip { get; }

        public DeviceDescriptionMessageSeverity Severity { get; set; }

        internal void AddChild(DeviceInstallNode node)
        {
            _children.Add(node);
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as DeviceInstallNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            DeviceInstallNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        public object GetValue(int nColumnIndex)
        {
            return Message;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("The install results are read-only.");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
    }
}
