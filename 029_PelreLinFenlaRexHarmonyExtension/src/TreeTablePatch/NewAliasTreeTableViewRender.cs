/*
 * Renders alias cells in a tree table view by extending the alias renderer, passing the
 * path-ellipsis flag through with a fixed true second argument. Cells whose scanned item data has
 * no devsdesc are neither drawn nor given a serialized value. Alias editing stays disabled unless
 * the helper allows writing a new alias.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectAppl;
using DIAS.DataObjectExtension;
using RALLAVIK.DeviceScanExtension;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.TreeTablePatch
{
    /// <summary>
    /// 新的别名树视图渲染器类
    /// </summary>
    internal class NewAliasTreeTableViewRender : AliasTreeTableViewRender, ITreeTableViewRenderer3, ITreeTableViewRenderer2
    {
        public NewAliasTreeTableViewRender(bool bPathEllipses) : base(bPathEllipses, true)
        {
        }

        protected override bool ShouldDrawCell(TreeTableViewNode node, out ITreeTableNode deviceScanNode)
        {
            // The base check runs first and short-circuits, so item data is only looked up for
            // nodes the base would draw.
            return base.ShouldDrawCell(node, out deviceScanNode)
                && Common.DeviceScanNodeEx.GetItemData(deviceScanNode).devsdesc != null;
        }

        /// <summary>
        /// nameof yields the class name, so renaming the class changes this value.
        /// </summary>
        public string RendererType => nameof(NewAliasTreeTableViewRender);

        public override Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            var requiredAttributes = MyLabelTreeTableViewRendererEx.FormatSerializedRepresentation(this, node, nColumnIndex, () =>
            {
                // Null-conditional access yields null when the node or its view is missing,
                // skipping the check below.
                var deviceScanNode = node?.View?.GetModelNode(node);
                if (deviceScanNode != null)
                {
                    var deviceScannedDeviceEx = Common.DeviceScanNodeEx.GetItemData(deviceScanNode);
                    if (deviceScannedDeviceEx != null && deviceScannedDeviceEx.devsdesc == null)
                    {
                        // An empty string is returned only when item data exists but devsdesc is
                        // null; every other case returns null.
                        return string.Empty;
                    }
                }
               
                return null;
            });

            return GetSerializedRepresentation(node, nColumnIndex, requiredAttributes);
        }

        // 不使能别名修改
        public override bool NotEnableAlias(TreeTableViewNode node)
        {
            // A true result disables alias editing; the helper decides per node.
            if (!TreeTableHelper.GetEnableWriteNewAlias(node))
            {
                return true;
            }
            return false;
        }
    }
}
