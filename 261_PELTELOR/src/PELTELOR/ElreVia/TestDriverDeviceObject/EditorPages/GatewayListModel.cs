/*
 * Builds a single untitled column with one root row per gateway returned by the online manager. It
 * skips any gateway flagged as a local server or a local gateway. The gateways are read once, in
 * the constructor.
 */
using System;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    class GatewayListModel : AbstractTreeTableModel
    {
        public GatewayListModel()
            : base()
        {
            //add columns
            base.UnderlyingModel.AddColumn("", System.Windows.Forms.HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);

            //get Gateways
            IGateway[] gws = APEnvironment.OnlineMgr.GetGateways();
            foreach (IGateway item in gws)
            {
                // Each flag is tested on its own, so a gateway with either flag set is left out.
                if ((item.Flags & GatewayFlags.IsServerLocal) != GatewayFlags.IsServerLocal &&
                    (item.Flags & GatewayFlags.IsGatewayLocal) != GatewayFlags.IsGatewayLocal)
                {
                    base.UnderlyingModel.AddRootNode(new GatewayNode(item));
                }
            }
        }
    }
}
