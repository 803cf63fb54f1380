namespace PELTELOR.ElreVia.TestTableEditor
{
    partial class TestTableInformationControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestTableInformationControl));
            this._testInformationTablePanel = new System.Windows.Forms.TableLayoutPanel();
            this._initsForcesInvariants = new PELTELOR.ElreVia.TestTableEditor.InitsForcesInvariantsControl();
            this._categoriesTextBox = new System.Windows.Forms.TextBox();
            this._timeoutTextBox = new System.Windows.Forms.TextBox();
            this._descriptionTextBox = new System.Windows.Forms.TextBox();
            this._testeeLabel = new System.Windows.Forms.Label();
            this._nameLabel = new System.Windows.Forms.Label();
            this._descriptionLabel = new System.Windows.Forms.Label();
            this._timeoutLabel = new System.Windows.Forms.Label();
            this._categoriesLabel = new System.Windows.Forms.Label();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._testeeTextBox = new System.Windows.Forms.TextBox();
            this._testeeButton = new System.Windows.Forms.Button();
            this._failureModeLabel = new System.Windows.Forms.Label();
            this._cbFailureMode = new PELTELOR.ElreVia.TestTableEditor.ComboBoxWithHelper();
            this._testCaseTimeoutLabel = new System.Windows.Forms.Label();
            this._testCaseTimeoutTextBox = new System.Windows.Forms.TextBox();
            this._errPvdr = new System.Windows.Forms.ErrorProvider(this.components);
            this._testInformationTablePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errPvdr)).BeginInit();
            this.SuspendLayout();
            // 
            // _testInformationTablePanel
            // 
            resources.ApplyResources(this._testInformationTablePanel, "_testInformationTablePanel");
            this._testInformationTablePanel.Controls.Add(this._initsForcesInvariants, 0, 7);
            this._testInformationTablePanel.Controls.Add(this._categoriesTextBox, 1, 4);
            this._testInformationTablePanel.Controls.Add(this._timeoutTextBox, 1, 3);
            this._testInformationTablePanel.Controls.Add(this._descriptionTextBox, 1, 1);
            this._testInformationTablePanel.Controls.Add(this._testeeLabel, 0, 2);
            this._testInformationTablePanel.Controls.Add(this._nameLabel, 0, 0);
            this._testInformationTablePanel.Controls.Add(this._descriptionLabel, 0, 1);
            this._testInformationTablePanel.Controls.Add(this._timeoutLabel, 0, 3);
            this._testInformationTablePanel.Controls.Add(this._categoriesLabel, 0, 4);
            this._testInformationTablePanel.Controls.Add(this._nameTextBox, 1, 0);
            this._testInformationTablePanel.Controls.Add(this._testeeTextBox, 1, 2);
            this._testInformationTablePanel.Controls.Add(this._testeeButton, 2, 2);
            this._testInformationTablePanel.Controls.Add(this._failureModeLabel, 0, 6);
            this._testInformationTablePanel.Controls.Add(this._cbFailureMode, 1, 6);
            this._testInformationTablePanel.Controls.Add(this._testCaseTimeoutLabel, 0, 5);
            this._testInformationTablePanel.Controls.Add(this._testCaseTimeoutTextBox, 1, 5);
            this._testInformationTablePanel.Name = "_testInformationTablePanel";
            // 
            // _initsForcesInvariants
            // 
            resources.ApplyResources(this._initsForcesInvariants, "_initsForcesInvariants");
            this._testInformationTablePanel.SetColumnSpan(this._initsForcesInvariants, 3);
            this._initsForcesInvariants.Name = "_initsForcesInvariants";
            // 
            // _categoriesTextBox
            // 
            resources.ApplyResources(this._categoriesTextBox, "_categoriesTextBox");
            this._testInformationTablePanel.SetColumnSpan(this._categoriesTextBox, 2);
            this._categoriesTextBox.Name = "_categoriesTextBox";
            this._categoriesTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.InputValidating);
            // 
            // _timeoutTextBox
            // 
            resources.ApplyResources(this._timeoutTextBox, "_timeoutTextBox");
            this._testInformationTablePanel.SetColumnSpan(this._timeoutTextBox, 2);
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.InputValidating);
            // 
            // _descriptionTextBox
            // 
            resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
            this._testInformationTablePanel.SetColumnSpan(this._descriptionTextBox, 2);
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.InputValidating);
            // 
            // _testeeLabel
            // 
            resources.ApplyResources(this._testeeLabel, "_testeeLabel");
            this._testeeLabel.Name = "_testeeLabel";
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // _descriptionLabel
            // 
            resources.ApplyResources(this._descriptionLabel, "_descriptionLabel");
            this._descriptionLabel.Name = "_descriptionLabel";
            // 
            // _timeoutLabel
            // 
            resources.ApplyResources(this._timeoutLabel, "_timeoutLabel");
            this._timeoutLabel.Name = "_timeoutLabel";
            // 
            // _categoriesLabel
            // 
            resources.ApplyResources(this._categoriesLabel, "_categoriesLabel");
            this._categoriesLabel.Name = "_categoriesLabel";
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._testInformationTablePanel.SetColumnSpan(this._nameTextBox, 2);
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.InputValidating);
            // 
            // _testeeTextBox
            // 
            resources.ApplyResources(this._testeeTextBox, "_testeeTextBox");
            this._testeeTextBox.Name = "_testeeTextBox";
            this._testeeTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.InputValidating);
            // 
            // _testeeButton
            // 
            resources.ApplyResources(this._testeeButton, "_testeeButton");
            this._testeeButton.Name = "_testeeButton";
            this._testeeButton.UseVisualStyleBackColor = true;
            this._testeeButton.Click += new System.EventHandler(this._testeeButton_Click);
            // 
            // _failureModeLabel
            // 
            resources.ApplyResources(this._failureModeLabel, "_failureModeLabel");
            this._failureModeLabel.Name = "_failureModeLabel";
            // 
            // _cbFailureMode
            // 
            resources.ApplyResources(this._cbFailureMode, "_cbFailureMode");
            this._cbFailureMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._cbFailureMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbFailureMode.FormattingEnabled = true;
            this._cbFailureMode.Name = "_cbFailureMode";
            this._cbFailureMode.Validating += new System.ComponentModel.CancelEventHandler(this.InputValidating);
            // 
            // _testCaseTimeoutLabel
            // 
            resources.ApplyResources(this._testCaseTimeoutLabel, "_testCaseTimeoutLabel");
            this._testCaseTimeoutLabel.Name = "_testCaseTimeoutLabel";
            // 
            // _testCaseTimeoutTextBox
            // 
            resources.ApplyResources(this._testCaseTimeoutTextBox, "_testCaseTimeoutTextBox");
            this._testInformationTablePanel.SetColumnSpan(this._testCaseTimeoutTextBox, 2);
            this._testCaseTimeoutTextBox.Name = "_testCaseTimeoutTextBox";
            this._testCaseTimeoutTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.InputValidating);
            // 
            // _errPvdr
            // 
            this._errPvdr.ContainerControl = this;
            // 
            // TestTableInformationControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._testInformationTablePanel);
            this.Name = "TestTableInformationControl";
            this._testInformationTablePanel.ResumeLayout(false);
            this._testInformationTablePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errPvdr)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _testInformationTablePanel;
        private System.Windows.Forms.TextBox _categoriesTextBox;
        private System.Windows.Forms.TextBox _timeoutTextBox;
        private System.Windows.Forms.TextBox _descriptionTextBox;
        private System.Windows.Forms.Label _testeeLabel;
        private System.Windows.Forms.Label _nameLabel;
        private System.Windows.Forms.Label _descriptionLabel;
        private System.Windows.Forms.Label _timeoutLabel;
        private System.Windows.Forms.Label _categoriesLabel;
        private System.Windows.Forms.TextBox _nameTextBox;
        private InitsForcesInvariantsControl _initsForcesInvariants;
        private System.Windows.Forms.TextBox _testeeTextBox;
        private System.Windows.Forms.Button _testeeButton;
        private System.Windows.Forms.Label _failureModeLabel;
        private ComboBoxWithHelper _cbFailureMode;
        private System.Windows.Forms.Label _testCaseTimeoutLabel;
        private System.Windows.Forms.TextBox _testCaseTimeoutTextBox;
        private System.Windows.Forms.ErrorProvider _errPvdr;


    }
}
