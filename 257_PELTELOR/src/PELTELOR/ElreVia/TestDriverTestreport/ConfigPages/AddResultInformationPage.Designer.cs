namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
    partial class AddResultInformationPage
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddResultInformationPage));
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._informationSynEdControl = new PELTELOR.ElreVia.Controls.Controls.SynEdControl();
            this._scopeLabel = new System.Windows.Forms.Label();
            this._severityLabel = new System.Windows.Forms.Label();
            this._informationLabel = new System.Windows.Forms.Label();
            this._scopeComboBox = new System.Windows.Forms.ComboBox();
            this._severityComboBox = new System.Windows.Forms.ComboBox();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._informationSynEdControl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._scopeLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._severityLabel, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this._informationLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._scopeComboBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._severityComboBox, 4, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _informationSynEdControl
            // 
            this._informationSynEdControl.AcceptsEnter = true;
            this._informationSynEdControl.AcceptsEscape = true;
            this._informationSynEdControl.AcceptsTab = true;
            this._informationSynEdControl.CaretPosition = 0;
            this.tableLayoutPanel1.SetColumnSpan(this._informationSynEdControl, 5);
            this._informationSynEdControl.ControlReturnForNewline = false;
            resources.ApplyResources(this._informationSynEdControl, "_informationSynEdControl");
            this._informationSynEdControl.FirstLine = 0;
            this._informationSynEdControl.HorizontalOffset = 0;
            this._informationSynEdControl.MultiSelect = false;
            this._informationSynEdControl.Name = "_informationSynEdControl";
            this._informationSynEdControl.Overwrite = false;
            this._informationSynEdControl.PaintReadOnlyState = true;
            this._informationSynEdControl.SelectedText = null;
            this._informationSynEdControl.Selection = new PELTELOR.ElreVia.Controls.Controls.Selection[0];
            this._informationSynEdControl.SingleLine = false;
            this._informationSynEdControl.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _scopeLabel
            // 
            resources.ApplyResources(this._scopeLabel, "_scopeLabel");
            this._scopeLabel.Name = "_scopeLabel";
            // 
            // _severityLabel
            // 
            resources.ApplyResources(this._severityLabel, "_severityLabel");
            this._severityLabel.Name = "_severityLabel";
            // 
            // _informationLabel
            // 
            resources.ApplyResources(this._informationLabel, "_informationLabel");
            this.tableLayoutPanel1.SetColumnSpan(this._informationLabel, 5);
            this._informationLabel.Name = "_informationLabel";
            // 
            // _scopeComboBox
            // 
            resources.ApplyResources(this._scopeComboBox, "_scopeComboBox");
            this._scopeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._scopeComboBox.FormattingEnabled = true;
            this._scopeComboBox.Name = "_scopeComboBox";
            this._scopeComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _severityComboBox
            // 
            resources.ApplyResources(this._severityComboBox, "_severityComboBox");
            this._severityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._severityComboBox.FormattingEnabled = true;
            this._severityComboBox.Name = "_severityComboBox";
            this._severityComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // AddResultInformationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AddResultInformationPage";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private PELTELOR.ElreVia.Controls.Controls.SynEdControl _informationSynEdControl;
        private System.Windows.Forms.Label _scopeLabel;
        private System.Windows.Forms.Label _severityLabel;
        private System.Windows.Forms.Label _informationLabel;
        private System.Windows.Forms.ComboBox _scopeComboBox;
        private System.Windows.Forms.ComboBox _severityComboBox;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}
