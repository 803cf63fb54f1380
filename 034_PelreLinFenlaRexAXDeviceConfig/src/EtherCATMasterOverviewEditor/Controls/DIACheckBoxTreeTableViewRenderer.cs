/*
 * Renders check box cells of the tree table and turns a cell into a string map. Two shared
 * instances are offered: one plain, and one built with the read-only flag passed to the base
 * renderer. A small helper works out whether a cell counts as read-only from the view and from the
 * model node.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    using System.Globalization;
    using PELTELOR.ElreVia.Controls.Controls;

    public class DIACheckBoxTreeTableViewRenderer : CheckBoxTreeTableViewRenderer, ITreeTableViewRenderer3
    {
        public string RendererType
        {
            get { return "CheckBox"; }
        }

        public DIACheckBoxTreeTableViewRenderer()
        {
        }

        public DIACheckBoxTreeTableViewRenderer(bool bConsiderReadOnly)
            : base(bConsiderReadOnly)
        {
        }

        public static ITreeTableViewRenderer3 DIACheckBox
        {
            get
            {
                return _checkBox;
            }
        }

        public static ITreeTableViewRenderer3 DIACheckBoxWithReadOnly
        {
            get
            {
                return _checkBoxWithReadOnly;
            }
        }

        /// <summary>
        /// Returns an empty map when the cell holds null. Otherwise the map has "Label" set to the
        /// cell's ToString text and "ReadOnly" set to "True" or "False" from the helper. The
        /// invariant culture keeps that text the same in every locale.
        /// </summary>
        public Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex)
        {
            if (node == null)
            {
                throw new System.ArgumentException("node");
            }
            else
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                object value = node.CellValues[nColumnIndex];
                if (value == null)
                {
                    return result;
                }
                result["Label"] = value.ToString();
                result["ReadOnly"] = TreeTableViewRendererHelper.
                    IsColumnReadOnly(node, nColumnIndex).
                    ToString(CultureInfo.InvariantCulture);

                return result;
            }
        }

        /// <summary>
        /// No tooltip is ever requested for these cells; a subclass can override this.
        /// </summary>
        public virtual bool NeedsTooltip(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        /// <summary>
        /// Created once when the type loads, so every column that asks for DIACheckBox or
        /// DIACheckBoxWithReadOnly shares the same instance.
        /// </summary>
        private static readonly ITreeTableViewRenderer3 _checkBox = new DIACheckBoxTreeTableViewRenderer();
        private static readonly ITreeTableViewRenderer3 _checkBoxWithReadOnly = new DIACheckBoxTreeTableViewRenderer(true);
    }

    static class TreeTableViewRendererHelper
    {
        internal const string LABEL = "Label";
        internal const string READ_ONLY = "ReadOnly";
        /// <summary>
        /// A read-only view wins, giving true, and with no view the answer is false. Otherwise the
        /// result is the inverse of the model node's IsEditable for the column, or false when the
        /// view maps the cell to no model node. Example: an editable view whose model node is not
        /// editable in column 2 gives true.
        /// </summary>
        internal static bool IsColumnReadOnly(TreeTableViewNode node, int nColumnIndex)
        {
            bool bIsColumnReadOnly = node.View != null && node.View.ReadOnly;
            if (bIsColumnReadOnly || node.View == null)
            {
                return bIsColumnReadOnly;
            }
            else
            {
                ITreeTableNode Node = node.View.GetModelNode(node);
                return Node != null ? !Node.IsEditable(nColumnIndex) : bIsColumnReadOnly;
            }
        }
    }
}
