/*
 * A modal Windows Forms dialog that collects a scale factor and a set of axes. The OK and Cancel
 * buttons close it through their DialogResult values and also answer the Enter and Escape keys.
 * The caller then reads ScaleFactor from the numeric box and Axes, a bitmask built from the axis
 * checkboxes. Every checkbox starts checked, and the scale box starts at 1 with three decimal
 * places.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.CNCEditor
{
    ///<summary>Dialog to enter scale factor for ScaleProgramCommand</summary>
    [AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_scale_program.htm")]
    [AssociatedOnlineHelpTopic("core.CNCEditor.CNC.chm::/cnc_scale_program.htm")]
    public class ScaleProgramDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Label m_lbScaleFactor;
        private NumericUpDown m_nudScale;
        private Button m_btCancel;
        private Button m_btOK;
        private CheckBox m_cbW;
        private CheckBox m_cbV;
        private CheckBox m_cbU;
        private CheckBox m_cbQ;
        private CheckBox m_cbP;
        private CheckBox m_cbZ;
        private CheckBox m_cbY;
        private CheckBox m_cbX;
        private CheckBox m_cbD;
        private GroupBox m_gpAxes;

        ///<summary>Constructor</summary>
        public ScaleProgramDialog()
        {
            InitializeComponent();
        }

        ///<summary>Entered scaling factor</summary>
        public Double ScaleFactor
        {
            // Converts the decimal from the box to Double, so the three decimal places carry over
            // into the result.
            get { return (Double) m_nudScale.Value; }
        }

        /// <summary>
        /// Returns the single bit at idx when vSet is true and zero otherwise; for example, Bit(3,
        /// true) gives 8.
        /// </summary>
        private static uint Bit(int idx, bool vSet)
        {
            // In C# a uint shift uses only the low five bits of the count, so without this check
            // an idx of 32 would silently give 1.
            Trace.Assert(0 <= idx && idx < 32);     // index in range [0..31]?
            return vSet ? (1U << idx) : 0U;
        }

        ///<summary>Selection of axes by user</summary>
        public uint Axes
        {
            get
            {
                // X, Y and Z use bits 0 to 2, P to W use bits 6 to 10, and D uses bit 12; bits 3
                // to 5 and 11 are never set. With the default of every box checked the result is
                // 0x17C7.
                return
                    Bit(0, m_cbX.Checked) |
                    Bit(1, m_cbY.Checked) |
                    Bit(2, m_cbZ.Checked) |
                    Bit(6, m_cbP.Checked) |
                    Bit(7, m_cbQ.Checked) |
                    Bit(8, m_cbU.Checked) |
                    Bit(9, m_cbV.Checked) |
                    Bit(10, m_cbW.Checked) |
                    Bit(12, m_cbD.Checked);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // This can be null because InitializeComponent never assigns components.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScaleProgramDialog));
            this.m_lbScaleFactor = new System.Windows.Forms.Label();
            this.m_nudScale = new System.Windows.Forms.NumericUpDown();
            this.m_btCancel = new System.Windows.Forms.Button();
            this.m_btOK = new System.Windows.Forms.Button();
            this.m_cbX = new System.Windows.Forms.CheckBox();
            this.m_cbY = new System.Windows.Forms.CheckBox();
            this.m_cbZ = new System.Windows.Forms.CheckBox();
            this.m_cbP = new System.Windows.Forms.CheckBox();
            this.m_cbQ = new System.Windows.Forms.CheckBox();
            this.m_cbU = new System.Windows.Forms.CheckBox();
            this.m_cbV = new System.Windows.Forms.CheckBox();
            this.m_cbW = new System.Windows.Forms.CheckBox();
            this.m_cbD = new System.Windows.Forms.CheckBox();
            this.m_gpAxes = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_nudScale)).BeginInit();
            this.m_gpAxes.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lbScaleFactor
            // 
            resources.ApplyResources(this.m_lbScaleFactor, "m_lbScaleFactor");
            this.m_lbScaleFactor.Name = "m_lbScaleFactor";
            // 
            // m_nudScale
            // 
            this.m_nudScale.DecimalPlaces = 3;
            resources.ApplyResources(this.m_nudScale, "m_nudScale");
            this.m_nudScale.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            196608});
            this.m_nudScale.Name = "m_nudScale";
            this.m_nudScale.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // m_btCancel
            // 
            this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.m_btCancel, "m_btCancel");
            this.m_btCancel.Name = "m_btCancel";
            this.m_btCancel.UseVisualStyleBackColor = true;
            // 
            // m_btOK
            // 
            this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.m_btOK, "m_btOK");
            this.m_btOK.Name = "m_btOK";
            this.m_btOK.UseVisualStyleBackColor = true;
            // 
            // m_cbX
            // 
            resources.ApplyResources(this.m_cbX, "m_cbX");
            this.m_cbX.Checked = true;
            this.m_cbX.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbX.Name = "m_cbX";
            this.m_cbX.UseVisualStyleBackColor = true;
            // 
            // m_cbY
            // 
            resources.ApplyResources(this.m_cbY, "m_cbY");
            this.m_cbY.Checked = true;
            this.m_cbY.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbY.Name = "m_cbY";
            this.m_cbY.UseVisualStyleBackColor = true;
            // 
            // m_cbZ
            // 
            resources.ApplyResources(this.m_cbZ, "m_cbZ");
            this.m_cbZ.Checked = true;
            this.m_cbZ.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbZ.Name = "m_cbZ";
            this.m_cbZ.UseVisualStyleBackColor = true;
            // 
            // m_cbP
            // 
            resources.ApplyResources(this.m_cbP, "m_cbP");
            this.m_cbP.Checked = true;
            this.m_cbP.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbP.Name = "m_cbP";
            this.m_cbP.UseVisualStyleBackColor = true;
            // 
            // m_cbQ
            // 
            resources.ApplyResources(this.m_cbQ, "m_cbQ");
            this.m_cbQ.Checked = true;
            this.m_cbQ.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbQ.Name = "m_cbQ";
            this.m_cbQ.UseVisualStyleBackColor = true;
            // 
            // m_cbU
            // 
            resources.ApplyResources(this.m_cbU, "m_cbU");
            this.m_cbU.Checked = true;
            this.m_cbU.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbU.Name = "m_cbU";
            this.m_cbU.UseVisualStyleBackColor = true;
            // 
            // m_cbV
            // 
            resources.ApplyResources(this.m_cbV, "m_cbV");
            this.m_cbV.Checked = true;
            this.m_cbV.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbV.Name = "m_cbV";
            this.m_cbV.UseVisualStyleBackColor = true;
            // 
            // m_cbW
            // 
            resources.ApplyResources(this.m_cbW, "m_cbW");
            this.m_cbW.Checked = true;
            this.m_cbW.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbW.Name = "m_cbW";
            this.m_cbW.UseVisualStyleBackColor = true;
            // 
            // m_cbD
            // 
            resources.ApplyResources(this.m_cbD, "m_cbD");
            this.m_cbD.Checked = true;
            this.m_cbD.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_cbD.Name = "m_cbD";
            this.m_cbD.UseVisualStyleBackColor = true;
            // 
            // m_gpAxes
            // 
            this.m_gpAxes.Controls.Add(this.m_cbD);
            this.m_gpAxes.Controls.Add(this.m_cbX);
            this.m_gpAxes.Controls.Add(this.m_cbW);
            this.m_gpAxes.Controls.Add(this.m_cbY);
            this.m_gpAxes.Controls.Add(this.m_cbV);
            this.m_gpAxes.Controls.Add(this.m_cbZ);
            this.m_gpAxes.Controls.Add(this.m_cbU);
            this.m_gpAxes.Controls.Add(this.m_cbP);
            this.m_gpAxes.Controls.Add(this.m_cbQ);
            resources.ApplyResources(this.m_gpAxes, "m_gpAxes");
            this.m_gpAxes.Name = "m_gpAxes";
            this.m_gpAxes.TabStop = false;
            // 
            // ScaleProgramDialog
            // 
            this.AcceptButton = this.m_btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_btCancel;
            this.Controls.Add(this.m_gpAxes);
            this.Controls.Add(this.m_btOK);
            this.Controls.Add(this.m_btCancel);
            this.Controls.Add(this.m_nudScale);
            this.Controls.Add(this.m_lbScaleFactor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ScaleProgramDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            ((System.ComponentModel.ISupportInitialize)(this.m_nudScale)).EndInit();
            this.m_gpAxes.ResumeLayout(false);
            this.m_gpAxes.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
