/*
 * Builds the scan tree table from scanned devices. AddRootNode and AddChild each return the new
 * node, which can then be passed as parentNode when adding that device's children. Inserted places
 * a child node under a parent node.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces
{
    public interface IScanTreeTableModel
    {
        /// <summary>
        /// 添加根节点
        /// </summary>
        ITreeTableNode AddRootNode(IScannedDevice scannedDevice);

        /// <summary>
        /// 添加子节点
        /// </summary>
        ITreeTableNode AddChild(IScannedDevice scannedDevice, ITreeTableNode parentNode);

        /// <summary>
        /// 获取视图
        /// </summary>
        TreeTableView GetView();

        /// <summary>
        /// 移动设备
        /// </summary>
        void Inserted(ITreeTableNode parentNode, ITreeTableNode childNode);
    }
}
