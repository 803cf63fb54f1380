// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the group rows of the repository dialog's tree).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>A row of the device tree that groups devices (a category, a family, a sub-category); it shows its name with an icon.</summary>
    internal abstract class AbstractDeviceGroupNode : ITreeTableNode
    {
        readonly AbstractDeviceGroupNode _parent;
        readonly LList<ITreeTableNode> _children = new LList<ITreeTableNode>();

        protected AbstractDeviceGroupNode(AbstractDeviceGroupNode parent)
        {
            _parent = parent;
        }

        /// <summary>The text of the row.</summary>
        public abstract string Name { get; }

        /// <summary>The icon of the row (the folder icon unless the group has its own).</summary>
        public virtual Icon Icon
        {
            get { return DeviceRepositoryModel.FOLDER_ICON; }
        }

        /// <summary>The category the row stands for; null for groups that are no category.</summary>
        public virtual IDeviceCategory DeviceCategory
        {
            get { return null; }
        }

        public void AddChildNode(ITreeTableNode node)
        {
            _children.Add(node);
        }

        public void RemoveChildNode(ITreeTableNode node)
        {
            _children.Remove(node);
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
            return _children.IndexOf(node);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            ITreeTableNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
                return new IconLabelTreeTableViewCellData(Icon != null ? Icon.ToBitmap() : null, Name);
            return string.Empty;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("The device tree is read-only.");
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }
    }
}
