/*
 * Draws enum-valued tree table cells as labels showing each value's description. Cells whose model
 * node reports the column as not editable are greyed. The preferred column width comes from the
 * longest description plus a small margin. A cell serializes as a label plus a read-only flag, and
 * the renderer reports its type as ComboBox.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PelreLin.FenlaRex.ControlLib.Utility;

    using PELTELOR.ElreVia.Controls.Controls;
    using ControlsIf = PELTELOR.ElreVia.Controls.Controls;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Collections;

    public class EnumerationTreeTableViewRenderer<T> : LabelTreeTableViewRenderer, ControlsIf.ITreeTableViewRenderer3
    {
        private const int DEFAULT_WIDTH = 2;
        public string RendererType => "ComboBox";
        private ArrayList Items { get; } = new ArrayList();
        public EnumerationTreeTableViewRenderer() : base(false)
        {
            // Enum.GetValues throws ArgumentException when T is not an enum type, so construction
            // fails for such a T.
            this.Items.AddRange(Enum.GetValues(typeof(T)));
        }

        protected override Brush GetForeColorBrush(ControlsIf.TreeTableViewNode node, int nColumnIndex)
        {
            if (null == node)
                throw new ArgumentNullException("node");
            if (null == node.View)
                throw new ArgumentException("The node is not associated with a view.");

            // A node without a model node is drawn in the view's normal fore colour.
            ControlsIf.ITreeTableNode modelNode = node.View.GetModelNode(node);
            if (null == modelNode)
            {
                return new SolidBrush(node.View.ForeColor);
            }

            return modelNode.IsEditable(nColumnIndex)
                ? new SolidBrush(node.View.ForeColor)
                : new SolidBrush(Color.Gray);
        }

        protected override string ConvertToString(object value)
        {
            if (!(value is Enum enumValue))
                return string.Empty;

            return EnumHelper.GetEnumDescription(enumValue);
        }

        public override int GetPreferredWidth(
            ControlsIf.TreeTableViewNode node,
            int nColumnIndex,
            Graphics g)
        {
            if (null == node)
                throw new ArgumentNullException("node");

            if (null == g)
                throw new ArgumentNullException("g");

            if (null == node.View)
                throw new ArgumentException("The node is not associated with a view.");

            // The width does not depend on the cell's own value. GetMaxStringForPreferredWidth
            // picks the description with the most characters, keeping the first on ties, and it is
            // measured in the cell's font style. For descriptions "Off" and "Enabled", "Enabled"
            // is measured and 2 pixels are added.
            string text = GetMaxStringForPreferredWidth();
            int nWidth = DEFAULT_WIDTH;

            // If every description is empty, the width stays at DEFAULT_WIDTH, which is 2.
            if (false == string.IsNullOrEmpty(text))
            {
                using (var font = new Font(node.View.Font, base.GetFontStyle(node, nColumnIndex)))
                {
                    nWidth += TextRenderer.MeasureText(text, font).Width;
                }
            }

            return nWidth;
        }

        private string GetMaxStringForPreferredWidth()
        {
            string maxStr = string.Empty;

            foreach (var enm in this.Items)
            {
                string enmName = this.ConvertToString(enm);
                if (enmName.Length > maxStr.Length)
                    maxStr = enmName;
            }

            return maxStr;
        }

        public Dictionary<string, string> GetSerializedRepresentation(ControlsIf.TreeTableViewNode node, int nColumnIndex)
        {
            if (null == node)
                throw new ArgumentException("node");

            var serializedValue = new Dictionary<string, string>();

            object value = node.CellValues[nColumnIndex];
            // A null cell value yields an empty dictionary, with neither a Label nor a ReadOnly
            // key.
            if (null == value)
                return serializedValue;

            serializedValue["Label"] = this.ConvertToString(value);
            // The flag is written as "True" or "False" in invariant culture.
            serializedValue["ReadOnly"] = TreeTableViewRendererHelper.IsColumnReadOnly(node, nColumnIndex).ToString(CultureInfo.InvariantCulture);

            return serializedValue;
        }

        public bool NeedsTooltip(ControlsIf.TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }
    }
}
