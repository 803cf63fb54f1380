namespace SafetyToolOem.DeviceEditors
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public class NoEditionPageControl : UserControl
    {
        public NoEditionPageControl()
        {
            InitializeComponent();
        }

        #region Windows Form Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoEditionPageControl));
            this._warningGroupBox = new System.Windows.Forms.GroupBox();
            this._warningLabel = new System.Windows.Forms.Label();
            this._mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this._warningGroupBox.SuspendLayout();
            this._mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // _warningGroupBox
            // 
            resources.ApplyResources(this._warningGroupBox, "_warningGroupBox");
            this._warningGroupBox.Controls.Add(this._warningLabel);
            this._warningGroupBox.Name = "_warningGroupBox";
            this._warningGroupBox.TabStop = false;
            // 
            // _warningLabel
            // 
            resources.ApplyResources(this._warningLabel, "_warningLabel");
            this._warningLabel.Name = "_warningLabel";
            // 
            // _mainLayout
            // 
            resources.ApplyResources(this._mainLayout, "_mainLayout");
            this._mainLayout.Controls.Add(this._warningGroupBox, 0, 0);
            this._mainLayout.Name = "_mainLayout";
            // 
            // NoEditionPageControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainLayout);
            this.Name = "NoEditionPageControl";
            this._warningGroupBox.ResumeLayout(false);
            this._warningGroupBox.PerformLayout();
            this._mainLayout.ResumeLayout(false);
            this._mainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private GroupBox _warningGroupBox;
        private Label _warningLabel;
        private TableLayoutPanel _mainLayout;

    }
}
