namespace PELTELOR.ElreVia.TMLibman.Controls
{
    partial class LibraryControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryControl));
            this._lblLibrary = new System.Windows.Forms.Label();
            this._tbLibraryName = new System.Windows.Forms.TextBox();
            this._lblVersion = new System.Windows.Forms.Label();
            this._tbVersion = new System.Windows.Forms.TextBox();
            this._tbCompany = new System.Windows.Forms.TextBox();
            this._lblCompany = new System.Windows.Forms.Label();
            this._selectLibraryButton = new System.Windows.Forms.Button();
            this._selectFromLibraryManagerButton = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblLibrary
            // 
            this._lblLibrary.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lblLibrary.AutoSize = true;
            this._lblLibrary.Location = new System.Drawing.Point(3, 10);
            this._lblLibrary.Name = "_lblLibrary";
            this._lblLibrary.Size = new System.Drawing.Size(116, 13);
            this._lblLibrary.TabIndex = 0;
            this._lblLibrary.Text = "Library or #Placeholder";
            this._lblLibrary.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._toolTip.SetToolTip(this._lblLibrary, "The name of the library, use #Name for placeholders");
            // 
            // _tbLibraryName
            // 
            this._tbLibraryName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbLibraryName.Location = new System.Drawing.Point(125, 6);
            this._tbLibraryName.Name = "_tbLibraryName";
            this._tbLibraryName.Size = new System.Drawing.Size(146, 20);
            this._tbLibraryName.TabIndex = 1;
            this._toolTip.SetToolTip(this._tbLibraryName, "The name of the library, use #Name for placeholders");
            this._tbLibraryName.TextChanged += new System.EventHandler(this._tbLibraryName_TextChanged);
            // 
            // _lblVersion
            // 
            this._lblVersion.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lblVersion.AutoSize = true;
            this._lblVersion.Location = new System.Drawing.Point(3, 43);
            this._lblVersion.Name = "_lblVersion";
            this._lblVersion.Size = new System.Drawing.Size(42, 13);
            this._lblVersion.TabIndex = 2;
            this._lblVersion.Text = "Version";
            this._lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._toolTip.SetToolTip(this._lblVersion, resources.GetString("_lblVersion.ToolTip"));
            // 
            // _tbVersion
            // 
            this._tbVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbVersion.Location = new System.Drawing.Point(125, 39);
            this._tbVersion.Name = "_tbVersion";
            this._tbVersion.Size = new System.Drawing.Size(146, 20);
            this._tbVersion.TabIndex = 3;
            this._toolTip.SetToolTip(this._tbVersion, resources.GetString("_tbVersion.ToolTip"));
            // 
            // _tbCompany
            // 
            this._tbCompany.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbCompany.Location = new System.Drawing.Point(125, 69);
            this._tbCompany.Name = "_tbCompany";
            this._tbCompany.Size = new System.Drawing.Size(146, 20);
            this._tbCompany.TabIndex = 6;
            this._toolTip.SetToolTip(this._tbCompany, "Company providing the library.");
            // 
            // _lblCompany
            // 
            this._lblCompany.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lblCompany.AutoSize = true;
            this._lblCompany.Location = new System.Drawing.Point(3, 72);
            this._lblCompany.Name = "_lblCompany";
            this._lblCompany.Size = new System.Drawing.Size(51, 13);
            this._lblCompany.TabIndex = 5;
            this._lblCompany.Text = "Company";
            this._lblCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._toolTip.SetToolTip(this._lblCompany, "Company providing the library.");
            // 
            // _selectLibraryButton
            // 
            this._selectLibraryButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._selectLibraryButton.AutoSize = true;
            this._selectLibraryButton.Location = new System.Drawing.Point(277, 3);
            this._selectLibraryButton.Name = "_selectLibraryButton";
            this._selectLibraryButton.Size = new System.Drawing.Size(35, 27);
            this._selectLibraryButton.TabIndex = 4;
            this._selectLibraryButton.Text = "...";
            this._toolTip.SetToolTip(this._selectLibraryButton, "Select from library repository");
            this._selectLibraryButton.UseVisualStyleBackColor = true;
            this._selectLibraryButton.Click += new System.EventHandler(this._selectLibraryButton_Click);
            // 
            // _selectFromLibraryManagerButton
            // 
            this._selectFromLibraryManagerButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._selectFromLibraryManagerButton.AutoSize = true;
            this._selectFromLibraryManagerButton.Enabled = false;
            this._selectFromLibraryManagerButton.Image = ((System.Drawing.Image)(resources.GetObject("_selectFromLibraryManagerButton.Image")));
            this._selectFromLibraryManagerButton.Location = new System.Drawing.Point(277, 36);
            this._selectFromLibraryManagerButton.Name = "_selectFromLibraryManagerButton";
            this._selectFromLibraryManagerButton.Size = new System.Drawing.Size(35, 27);
            this._selectFromLibraryManagerButton.TabIndex = 7;
            this._toolTip.SetToolTip(this._selectFromLibraryManagerButton, "Select from Library Manager");
            this._selectFromLibraryManagerButton.UseVisualStyleBackColor = true;
            this._selectFromLibraryManagerButton.Click += new System.EventHandler(this._selectFromLibraryManagerButton_Click);
            // 
            // _toolTip
            // 
            this._toolTip.ShowAlways = true;
            this._toolTip.ToolTipTitle = "Library Selection";
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._lblLibrary, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._selectFromLibraryManagerButton, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._lblVersion, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._selectLibraryButton, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._lblCompany, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._tbCompany, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._tbLibraryName, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._tbVersion, 1, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.Size = new System.Drawing.Size(315, 92);
            this._tableLayoutPanel.TabIndex = 8;
            // 
            // LibraryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "LibraryControl";
            this.Size = new System.Drawing.Size(315, 92);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected System.Windows.Forms.Label _lblCompany;
        protected System.Windows.Forms.TextBox _tbCompany;
        protected System.Windows.Forms.Label _lblLibrary;
        protected System.Windows.Forms.TextBox _tbLibraryName;
        protected System.Windows.Forms.Label _lblVersion;
        protected System.Windows.Forms.TextBox _tbVersion;
        private System.Windows.Forms.Button _selectLibraryButton;
        private PELTELOR.ElreVia.TMLibman.Configurator.LibraryManagerControl _libraryManagerControl;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Button _selectFromLibraryManagerButton;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    }
}
