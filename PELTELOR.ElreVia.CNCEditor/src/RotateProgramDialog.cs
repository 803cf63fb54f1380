// Written for this build: the dialog of the "rotate program" command (119's own, not shipped), from its caller.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Asks for the angle (degrees) and the axis of a rotation of the CNC program. A program with arcs can only be
    /// turned about the Z axis (its arcs lie in the XY plane): then the axis is fixed to (0, 0, 1).
    /// </summary>
    public class RotateProgramDialog : Form
    {
        readonly NumericUpDown m_nudAngle = NewNumber(-360, 360, 3);
        readonly NumericUpDown m_nudX = NewNumber(-1000, 1000, 3);
        readonly NumericUpDown m_nudY = NewNumber(-1000, 1000, 3);
        readonly NumericUpDown m_nudZ = NewNumber(-1000, 1000, 3);

        /// <param name="bAnyAxis">Whether the axis can be chosen (else it is the Z axis).</param>
        public RotateProgramDialog(bool bAnyAxis)
        {
            Text = "Rotate";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(260, 170);
            m_nudZ.Value = 1;
            m_nudX.Enabled = m_nudY.Enabled = m_nudZ.Enabled = bAnyAxis;
            AddRow("Angle [°]", m_nudAngle, 10);
            AddRow("Axis X", m_nudX, 40);
            AddRow("Axis Y", m_nudY, 70);
            AddRow("Axis Z", m_nudZ, 100);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(90, 135), Size = new Size(75, 23) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(175, 135), Size = new Size(75, 23) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The rotation angle in degrees.</summary>
        public double AngleDeg
        {
            get { return (double)m_nudAngle.Value; }
            set { m_nudAngle.Value = Math.Max(m_nudAngle.Minimum, Math.Min(m_nudAngle.Maximum, (decimal)value)); }
        }

        /// <summary>The rotation axis as entered (not normalised).</summary>
        public Vector3 Axis
        {
            get { return new Vector3((double)m_nudX.Value, (double)m_nudY.Value, (double)m_nudZ.Value); }
        }

        void AddRow(string stLabel, NumericUpDown nud, int y)
        {
            Controls.Add(new Label { Text = stLabel, Location = new Point(10, y + 3), Size = new Size(100, 20) });
            nud.Location = new Point(120, y);
            Controls.Add(nud);
        }

        static NumericUpDown NewNumber(decimal min, decimal max, int decimals)
        {
            return new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Size = new Size(120, 20) };
        }
    }
}
