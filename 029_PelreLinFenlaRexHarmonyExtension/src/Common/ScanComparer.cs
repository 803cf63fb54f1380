/*
 * Orders scanned devices: devices on the same explicit connector are ordered by iIndex, and
 * devices on different connectors by iExplicitIndex.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    internal class ScanComparer : IComparer<ScannedDevice>
    {
        public int Compare(ScannedDevice x, ScannedDevice y)
        {
            if (x.iExplicitConnectorID == y.iExplicitConnectorID)
            {
                // 连接同一扫描器
                if (x.iIndex == y.iIndex)
                {
                    return 0;
                }
                else
                {
                    return x.iIndex < y.iIndex ? -1 : 1;
                }
            }
            else
            {
                // Devices on different connectors are ordered by iExplicitIndex alone, so 2 comes
                // before 5. An equal iExplicitIndex gives 0 even though the connectors differ.
                if (x.iExplicitIndex < y.iExplicitIndex)
                {
                    return -1;
                }
                else
                {
                    return x.iExplicitIndex == y.iExplicitIndex ? 0 : 1;
                }
            }
        }
    }
}
