/*
 * Builds one device's ancestry as two parallel lists, config GUIDs and enabled indexes, ordered
 * from the top ancestor down to the immediate parent. It copies the parent's own lists, read by
 * property name through reflection, into new lists and then appends the parent's entries. A device
 * with no parent gets empty lists.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public class HierarchyInfo : IHierarchyInfo
    {
        internal HierarchyInfo (ScannedDeviceEx parentRootDevice)
        {
            var parentScannedDevice = parentRootDevice?.DeviceInfo;
            HierarchyGuid = InitValue<Guid>(parentScannedDevice, nameof(HierarchyGuid));
            HierarchyIndex = InitValue<int>(parentScannedDevice, nameof(HierarchyIndex));

            // in case of the first device, the parent is null
            if (parentScannedDevice != null)
            {
                // Example: a parent holding [g1] and [0], with guidConfig g2 and EnabledIndex 3,
                // gives this device [g1, g2] and [0, 3].
                HierarchyGuid.Add(parentRootDevice.guidConfig);
                HierarchyIndex.Add(parentScannedDevice.EnabledIndex);
            }
        }

        public IList<Guid> HierarchyGuid { get; }
        public IList<int> HierarchyIndex { get; }
        
        private IList<T> InitValue<T>(IScannedDeviceInfo parentScannedDevice, string propertyName)
        {
            // A missing parent, HierarchyInfo or property yields an empty list, never null.
            var list = new List<T>();
            if (TrGetPropertyValue(parentScannedDevice, propertyName, out IList<T> data))
            {
                list.AddRange(data);
            }

            return list;
        }
        
        private bool TrGetPropertyValue<T>(IScannedDeviceInfo parentScannedDevice
            , string propertyName
            , out IList<T> data)
        {
            data = null;
            if (parentScannedDevice == null 
                || parentScannedDevice.HierarchyInfo == null)
            {
                return false;
            }

            var optionalSource = Reflection.GetProperty(parentScannedDevice.HierarchyInfo, propertyName);
            if (optionalSource == null)
            {
                return false;
            }

            // A property value that is not an IList<T> makes this cast throw InvalidCastException.
            data = (IList<T>)optionalSource;
            return data != null;
        }
    }
}
