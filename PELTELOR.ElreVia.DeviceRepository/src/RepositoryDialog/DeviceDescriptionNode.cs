// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (a device row of the repository dialog's tree).
using System;
using System.Drawing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>The row of an installed device description: its name with its icon, vendor, version and source.</summary>
    internal class DeviceDescriptionNode : ITreeTableNode
    {
        public DeviceDescriptionNode(AbstractDeviceGroupNode parent, IDeviceDescription device, IRepositorySource source)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            ParentNode = parent;
            DeviceDescription = device;
            Source = source;
        }

        /// <summary>The group row above, or null at the top.</summary>
        public AbstractDeviceGroupNode ParentNode { get; }

        public IDeviceDescription DeviceDescription { get; }

        /// <summary>The source the description is installed in (null when the list is not by source).</summary>
        public IRepositorySource Source { get; }

        /// <summary>The device's icon, else the default icon of a device.</summary>
        public Icon Icon
        {
            get
            {
                DeviceInfo info = DeviceDescription.DeviceInfo as DeviceInfo;
                return (info != null ? info.Icon : null) ?? DeviceRepositoryModel.DEFAULT_ICON;
            }
        }

        public ITreeTableNode Parent
        {
            get { return ParentNode; }
        }

        public bool HasChildren
        {
            get { return false; }
        }

        public int ChildCount
        {
            get { return 0; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            throw new ArgumentOutOfRangeException("nIndex");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new InvalidOperationException("A device row has no children.");
        }

        public object GetValue(int nColumnIndex)
        {
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_NAME)
                return new IconLabelTreeTableViewCellData(Icon != null ? Icon.ToBitmap() : null, DeviceDescription.DeviceInfo.Name);
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_VENDOR)
                return DeviceDescription.DeviceInfo.Vendor;
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_VERSION)
                return DeviceDescription.DeviceIdentification.Version;
            if (nColumnIndex == DeviceRepositoryModel.COLIDX_SOURCE)
                return Source != null ? Source.RepositoryName : string.Empty;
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
