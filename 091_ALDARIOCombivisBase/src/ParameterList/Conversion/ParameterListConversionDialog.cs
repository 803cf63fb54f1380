/*
 * Dialog around ParameterListConversionControl. The caller sets ParameterList and later reads the
 * chosen options through GetConversionSettings; both pass straight through to the hosted control.
 * The OK button's enabled state follows the control's InputValid through its InputValidChanged
 * event.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ALDARIO.Combivis.Controls.Dialogs;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion
{
    public class ParameterListConversionDialog : DialogBase
    {
        private IContainer components;

        private ParameterListConversionControl parameterListConversionControl1;

        public ParameterListConversionDialog()
        {
            InitializeComponent();
            base.AllowClose = true;
        }

        protected override void OnAcceptButtonClicked(object sender, System.EventArgs e)
        {
            base.OnAcceptButtonClicked(sender, e);
        }

        /// <summary>
        /// Cancel closes the form here after the base handling, while accepting only runs the base
        /// handler.
        /// </summary>
        protected override void OnCancelButtonClicked(object sender, System.EventArgs e)
        {
            base.OnCancelButtonClicked(sender, e);
            Close();
        }

        public ParameterListConversionSettings GetConversionSettings()
        {
            return parameterListConversionControl1.GetConversionSettings();
        }

        private void parameterListConversionControl1_InputValidChanged(object sender, System.EventArgs e)
        {
            buttonOK.Enabled = parameterListConversionControl1.InputValid;
        }

        public IParameterList ParameterList
        {
            get
            {
                return parameterListConversionControl1.ParameterList;
            }
            set
            {
                parameterListConversionControl1.ParameterList = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the control fills the area above the button panel, and its
        /// InputValidChanged event is wired to keep OK in step with it.
        /// </summary>
        private void InitializeComponent()
        {
            this.parameterListConversionControl1 = new ALDARIO.Combivis.Base.ParameterList.Conversion.ParameterListConversionControl();
            this.panelButtons.SuspendLayout();
            base.SuspendLayout();
            this.buttonCancel.Location = new System.Drawing.Point(363, 6);
            this.buttonOK.Location = new System.Drawing.Point(287, 6);
            this.panelButtons.Location = new System.Drawing.Point(0, 218);
            this.panelButtons.Size = new System.Drawing.Size(440, 38);
            this.panelPadding1.Location = new System.Drawing.Point(357, 6);
            this.parameterListConversionControl1.AutoScroll = true;
            this.parameterListConversionControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.parameterListConversionControl1.Location = new System.Drawing.Point(0, 0);
            this.parameterListConversionControl1.Name = "parameterListConversionControl1";
            this.parameterListConversionControl1.Size = new System.Drawing.Size(440, 218);
            this.parameterListConversionControl1.TabIndex = 19;
            this.parameterListConversionControl1.InputValidChanged += new System.EventHandler(parameterListConversionControl1_InputValidChanged);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(440, 256);
            base.Controls.Add(this.parameterListConversionControl1);
            base.Location = new System.Drawing.Point(0, 0);
            base.Name = "ParameterListConversionDialog";
            base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Parameterlist conversion";
            base.Controls.SetChildIndex(this.panelButtons, 0);
            base.Controls.SetChildIndex(this.parameterListConversionControl1, 0);
            this.panelButtons.ResumeLayout(false);
            this.panelButtons.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
