// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the order of the repository dialog's tree).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>Orders the rows of the device tree: groups before devices, the miscellaneous group last, then by name (ignoring case), then by version.</summary>
    internal class DeviceRepositoryNodeComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            int nRankX = Rank(x), nRankY = Rank(y);
            if (nRankX != nRankY)
                return nRankX.CompareTo(nRankY);
            var groupX = x as AbstractDeviceGroupNode;
            if (groupX != null)
                return string.Compare(groupX.Name, ((AbstractDeviceGroupNode)y).Name, StringComparison.CurrentCultureIgnoreCase);
            var deviceX = x as DeviceDescriptionNode;
            var deviceY = y as DeviceDescriptionNode;
            if (deviceX == null || deviceY == null)
                return 0;
            int nResult = string.Compare(deviceX.DeviceDescription.DeviceInfo.Name, deviceY.DeviceDescription.DeviceInfo.Name, StringComparison.CurrentCultureIgnoreCase);
            if (nResult != 0)
                return nResult;
            return DeviceIdentificationComparer.CompareStatic(deviceX.DeviceDescription.DeviceIdentification, deviceY.DeviceDescription.DeviceIdentification);
        }

        static int Rank(object node)
        {
            if (node is MiscellaneousDeviceCategoryNode)
                return 1;
            if (node is AbstractDeviceGroupNode)
                return 0;
            return 2;
        }
    }
}
