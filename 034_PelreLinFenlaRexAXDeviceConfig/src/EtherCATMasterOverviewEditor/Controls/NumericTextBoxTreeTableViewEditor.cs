/*
 * In-place numeric editor for tree table cells. BeginEdit builds a NumericUpDown limited to Min
 * and Max, using the configured decimal places and increment, and seeds it from the cell's current
 * value clamped into range. AcceptEdit returns the control's decimal Value. The constructor stores
 * the settings without validating them.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Controls
{
    using System;
    using System.Windows.Forms;

    using PELTELOR.ElreVia.Controls.Controls;
    using ControlsIf = PELTELOR.ElreVia.Controls.Controls;

    public class NumericTextBoxTreeTableViewEditor : ControlsIf.ITreeTableViewEditor
    {
        public decimal Max { get; }
        public decimal Min { get; }
        public int DecimalPlaces { get; }
        public decimal Increment { get; }

        public NumericTextBoxTreeTableViewEditor(decimal max, decimal min, int decimalPlaces, decimal increment)
        {
            this.Max = max;
            this.Min = min;
            this.DecimalPlaces = decimalPlaces;
            this.Increment = increment;
        }

        public Control BeginEdit(
            ControlsIf.TreeTableViewNode node,
            int nColumnIndex,
            char cImmediate,
            ref bool bEditComplete)
        {
            if (null == node)
                throw new ArgumentNullException("node");

            ControlsIf.TreeTableView view = node.View;

            if (null == view)
                throw new ArgumentException("The node is not associated with a view.");

            // The cell value must be non-null, because GetDefaultNumricValue parses its ToString.
            object curValue = node.CellValues[nColumnIndex];

            NumericUpDown numericUpDown = new NumericUpDown();
            numericUpDown.BackColor = view.BackColor;
            numericUpDown.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            numericUpDown.Bounds = node.GetBounds(nColumnIndex, ControlsIf.CellBoundsPortion.Text);
            numericUpDown.Font = view.Font;
            numericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            numericUpDown.ForeColor = view.ForeColor;
            // Maximum and Minimum are set before Value, and the seed is already clamped, so
            // assigning Value stays inside the range NumericUpDown enforces.
            numericUpDown.Maximum = this.Max;
            numericUpDown.Minimum = this.Min;
            numericUpDown.Value = this.GetDefaultNumricValue(curValue);
            numericUpDown.DecimalPlaces = this.DecimalPlaces;
            numericUpDown.Increment = this.Increment;
            numericUpDown.ThousandsSeparator = true;

            // '\0' means no triggering keystroke, and the whole text is selected. Otherwise the
            // caret is placed at position 1 with no selection.
            if (cImmediate == '\0')
            {
                numericUpDown.Select(0, numericUpDown.Text.Length);   
            }
            else
            {
                numericUpDown.Select(1, 0);
            }
            return numericUpDown;
        }

        /// <summary>
        /// Parses with the current culture. With Min 0 and Max 100: "250" gives 100, "-5" gives 0,
        /// "42.5" gives 42.5, and unparseable text such as "abc" gives Min.
        /// </summary>
        private decimal GetDefaultNumricValue(object obj)
        {
            if (!decimal.TryParse(obj.ToString(), out decimal result))
                return Min;
            if (result >= Min && result <= Max)
                return result;
            if (result > Max)
                return Max;

            return Min;
        }

        public object AcceptEdit(ControlsIf.TreeTableViewNode node, Control control)
        {
            // Controls other than NumericUpDown yield null. Otherwise the result is a boxed
            // decimal.
            if (!(control is NumericUpDown textBox))
                return null;

            return textBox.Value;
        }

        public bool OneClickEdit(ControlsIf.TreeTableViewNode node, int nColumnIndex)
        {
            return true;
        }
    }
}
