namespace PELTELOR.ElreVia.TestDriverLibraries.ConfigPages
{
    partial class LibraryControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
        private System.Windows.Forms.Label _libraryLabel;
        private System.Windows.Forms.Label _versionLabel;
        private System.Windows.Forms.Label _companyLabel;
        private System.Windows.Forms.TextBox _libraryTextBox;
        private System.Windows.Forms.TextBox _versionTextBox;
        private System.Windows.Forms.TextBox _companyTextBox;
        private System.Windows.Forms.Button _selectButton;
        private System.Windows.Forms.Button _libmanButton;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryControl));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._libraryLabel = new System.Windows.Forms.Label();
            this._versionLabel = new System.Windows.Forms.Label();
            this._companyLabel = new System.Windows.Forms.Label();
            this._libraryTextBox = new System.Windows.Forms.TextBox();
            this._versionTextBox = new System.Windows.Forms.TextBox();
            this._companyTextBox = new System.Windows.Forms.TextBox();
            this._selectButton = new System.Windows.Forms.Button();
            this._libmanButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._mainTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 

            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._libraryLabel, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._versionLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._companyLabel, 0, 2);
            this._mainTableLayoutPanel.Controls.Add(this._libraryTextBox, 1, 0);
            this._mainTableLayoutPanel.Controls.Add(this._versionTextBox, 1, 1);
            this._mainTableLayoutPanel.Controls.Add(this._companyTextBox, 1, 2);
            this._mainTableLayoutPanel.Controls.Add(this._selectButton, 2, 0);
            this._mainTableLayoutPanel.Controls.Add(this._libmanButton, 2, 1);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _libraryLabel
            // 

            resources.ApplyResources(this._libraryLabel, "_libraryLabel");
            this._libraryLabel.Name = "_libraryLabel";
            // 
            // _versionLabel
            // 

            resources.ApplyResources(this._versionLabel, "_versionLabel");
            this._versionLabel.Name = "_versionLabel";
            // 
            // _companyLabel
            // 

            resources.ApplyResources(this._companyLabel, "_companyLabel");
            this._companyLabel.Name = "_companyLabel";
            // 
            // _libraryTextBox
            // 

            resources.ApplyResources(this._libraryTextBox, "_libraryTextBox");
            this._libraryTextBox.Name = "_libraryTextBox";
            this._libraryTextBox.TextChanged += new System.EventHandler(this._libraryTextBox_TextChanged);
            this._libraryTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _versionTextBox
            // 

            resources.ApplyResources(this._versionTextBox, "_versionTextBox");
            this._versionTextBox.Name = "_versionTextBox";
            this._versionTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _companyTextBox
            // 

            resources.ApplyResources(this._companyTextBox, "_companyTextBox");
            this._companyTextBox.Name = "_companyTextBox";
            this._companyTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
            // 
            // _selectButton
            // 

            resources.ApplyResources(this._selectButton, "_selectButton");
            this._selectButton.Name = "_selectButton";
            this._selectButton.UseVisualStyleBackColor = true;
            this._selectButton.Click += new System.EventHandler(this._selectButton_Click);
            // 
            // _libmanButton
            // 

            resources.ApplyResources(this._libmanButton, "_libmanButton");
            this._libmanButton.Image = global::PELTELOR.ElreVia.TestDriverLibraries.Resources1.LibraryManagerButton;
            this._libmanButton.Name = "_libmanButton";
            this._libmanButton.UseVisualStyleBackColor = true;
            this._libmanButton.Click += new System.EventHandler(this._libmanButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // LibraryControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "LibraryControl";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
