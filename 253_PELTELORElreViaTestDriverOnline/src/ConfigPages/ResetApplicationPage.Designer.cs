namespace PELTELOR.ElreVia.TestDriverOnline.ConfigPages
{
    partial class ResetApplicationPage
    {
        private System.ComponentModel.IContainer components;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResetApplicationPage));
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._applicationLabel = new System.Windows.Forms.Label();
            this._modeGroupBox = new System.Windows.Forms.GroupBox();
            this._modeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._resetWarmRadioButton = new System.Windows.Forms.RadioButton();
            this._resetColdRadioButton = new System.Windows.Forms.RadioButton();
            this._resetOriginalRadioButton = new System.Windows.Forms.RadioButton();
            this._forceImmediateKillCheckBox = new System.Windows.Forms.CheckBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._tableLayoutPanel.SuspendLayout();
            this._modeGroupBox.SuspendLayout();
            this._modeTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._applicationLabel, 0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _applicationLabel
            // 
            resources.ApplyResources(this._applicationLabel, "_applicationLabel");
            this._applicationLabel.Name = "_applicationLabel";
            // 
            // _modeGroupBox
            // 
            resources.ApplyResources(this._modeGroupBox, "_modeGroupBox");
            this._modeGroupBox.Controls.Add(this._modeTableLayoutPanel);
            this._modeGroupBox.Name = "_modeGroupBox";
            this._modeGroupBox.TabStop = false;
            // 
            // _modeTableLayoutPanel
            // 
            resources.ApplyResources(this._modeTableLayoutPanel, "_modeTableLayoutPanel");
            this._modeTableLayoutPanel.Controls.Add(this._resetWarmRadioButton, 0, 0);
            this._modeTableLayoutPanel.Controls.Add(this._resetColdRadioButton, 0, 1);
            this._modeTableLayoutPanel.Controls.Add(this._resetOriginalRadioButton, 0, 2);
            this._modeTableLayoutPanel.Name = "_modeTableLayoutPanel";
            // 
            // _resetWarmRadioButton
            // 
            resources.ApplyResources(this._resetWarmRadioButton, "_resetWarmRadioButton");
            this._resetWarmRadioButton.Name = "_resetWarmRadioButton";
            this._resetWarmRadioButton.TabStop = true;
            this._resetWarmRadioButton.UseVisualStyleBackColor = true;
            this._resetWarmRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _resetColdRadioButton
            // 
            resources.ApplyResources(this._resetColdRadioButton, "_resetColdRadioButton");
            this._resetColdRadioButton.Name = "_resetColdRadioButton";
            this._resetColdRadioButton.TabStop = true;
            this._resetColdRadioButton.UseVisualStyleBackColor = true;
            this._resetColdRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _resetOriginalRadioButton
            // 
            resources.ApplyResources(this._resetOriginalRadioButton, "_resetOriginalRadioButton");
            this._resetOriginalRadioButton.Name = "_resetOriginalRadioButton";
            this._resetOriginalRadioButton.TabStop = true;
            this._resetOriginalRadioButton.UseVisualStyleBackColor = true;
            this._resetOriginalRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _forceImmediateKillCheckBox
            // 
            resources.ApplyResources(this._forceImmediateKillCheckBox, "_forceImmediateKillCheckBox");
            this._tableLayoutPanel2.SetColumnSpan(this._forceImmediateKillCheckBox, 2);
            this._forceImmediateKillCheckBox.Name = "_forceImmediateKillCheckBox";
            this._toolTip.SetToolTip(this._forceImmediateKillCheckBox, resources.GetString("_forceImmediateKillCheckBox.ToolTip"));
            this._forceImmediateKillCheckBox.UseVisualStyleBackColor = true;
            this._forceImmediateKillCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _tableLayoutPanel2
            // 
            resources.ApplyResources(this._tableLayoutPanel2, "_tableLayoutPanel2");
            this._tableLayoutPanel2.Controls.Add(this._forceImmediateKillCheckBox, 0, 0);
            this._tableLayoutPanel2.Name = "_tableLayoutPanel2";
            // 
            // ResetApplicationPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel2);
            this.Controls.Add(this._modeGroupBox);
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ResetApplicationPage";
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._modeGroupBox.ResumeLayout(false);
            this._modeGroupBox.PerformLayout();
            this._modeTableLayoutPanel.ResumeLayout(false);
            this._modeTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._tableLayoutPanel2.ResumeLayout(false);
            this._tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _applicationLabel;
        private System.Windows.Forms.GroupBox _modeGroupBox;
        private System.Windows.Forms.TableLayoutPanel _modeTableLayoutPanel;
        private System.Windows.Forms.RadioButton _resetWarmRadioButton;
        private System.Windows.Forms.RadioButton _resetColdRadioButton;
        private System.Windows.Forms.RadioButton _resetOriginalRadioButton;
        private System.Windows.Forms.CheckBox _forceImmediateKillCheckBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel2;
    }
}
