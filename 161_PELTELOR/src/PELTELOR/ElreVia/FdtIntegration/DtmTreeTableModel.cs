/*
 * Supplies the tree table behind the communication DTM selection dialog, with four text columns
 * that line up with the values DtmTreeNode returns for indexes 0 to 3.
 */
using PELTELOR.ElreVia.Controls.Controls;
using Fdt;
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public class DtmTreeTableModel : AbstractTreeTableModel
    {
        #region Construction

        internal DtmTreeTableModel()
        {
            UnderlyingModel.AddColumn(Strings.CommDeviceName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.CommDtmName,    HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Vendor, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Version,        HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        #endregion
        
        #region Methods

        internal void Refill(CommDtmInfo[] infos)
        {
            // Existing root nodes are cleared first, so each call replaces the content. An empty
            // array leaves the model empty; otherwise one DtmTreeNode, with its channel children,
            // is added per info in array order.
            UnderlyingModel.ClearRootNodes();

            foreach (CommDtmInfo info in infos)
            {
                UnderlyingModel.AddRootNode(new DtmTreeNode(info));
                
            }
        }
        #endregion
    }
}
