namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
    partial class CreateOfflineBootProjectPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateOfflineBootProjectPage));
            this._applicationGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._applicationNameLabel = new System.Windows.Forms.Label();
            this._outputGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._fileNameLabel = new System.Windows.Forms.Label();
            this._fileNameTextBox = new System.Windows.Forms.TextBox();
            this._fileNameButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._applicationGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._outputGroupBox.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _applicationGroupBox
            // 
            resources.ApplyResources(this._applicationGroupBox, "_applicationGroupBox");
            this._applicationGroupBox.Controls.Add(this.tableLayoutPanel1);
            this._applicationGroupBox.Name = "_applicationGroupBox";
            this._applicationGroupBox.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._applicationNameLabel, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _applicationNameLabel
            // 
            resources.ApplyResources(this._applicationNameLabel, "_applicationNameLabel");
            this._applicationNameLabel.Name = "_applicationNameLabel";
            // 
            // _outputGroupBox
            // 
            resources.ApplyResources(this._outputGroupBox, "_outputGroupBox");
            this._outputGroupBox.Controls.Add(this.tableLayoutPanel2);
            this._outputGroupBox.Name = "_outputGroupBox";
            this._outputGroupBox.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._fileNameLabel, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._fileNameTextBox, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._fileNameButton, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _fileNameLabel
            // 
            resources.ApplyResources(this._fileNameLabel, "_fileNameLabel");
            this._fileNameLabel.Name = "_fileNameLabel";
            // 
            // _fileNameTextBox
            // 
            resources.ApplyResources(this._fileNameTextBox, "_fileNameTextBox");
            this._fileNameTextBox.Name = "_fileNameTextBox";
            this._fileNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _fileNameButton
            // 
            resources.ApplyResources(this._fileNameButton, "_fileNameButton");
            this._fileNameButton.Name = "_fileNameButton";
            this._fileNameButton.UseVisualStyleBackColor = true;
            this._fileNameButton.Click += new System.EventHandler(this._fileNameButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // CreateOfflineBootProjectPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._outputGroupBox);
            this.Controls.Add(this._applicationGroupBox);
            this.Name = "CreateOfflineBootProjectPage";
            this._applicationGroupBox.ResumeLayout(false);
            this._applicationGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._outputGroupBox.ResumeLayout(false);
            this._outputGroupBox.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox _applicationGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _applicationNameLabel;
        private System.Windows.Forms.GroupBox _outputGroupBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label _fileNameLabel;
        private System.Windows.Forms.TextBox _fileNameTextBox;
        private System.Windows.Forms.Button _fileNameButton;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;

    }
}
