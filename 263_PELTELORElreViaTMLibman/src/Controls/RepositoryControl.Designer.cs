namespace PELTELOR.ElreVia.TMLibman.Controls
{
    partial class RepositoryControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepositoryControl));
            this._lblRepository = new System.Windows.Forms.Label();
            this._tbRepositoryName = new System.Windows.Forms.ComboBox();
            this._clearRepoNameButton = new System.Windows.Forms.Button();
            this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this._tlpMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblRepository
            // 
            this._lblRepository.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._lblRepository.AutoSize = true;
            this._lblRepository.Location = new System.Drawing.Point(3, 10);
            this._lblRepository.Name = "_lblRepository";
            this._lblRepository.Size = new System.Drawing.Size(57, 13);
            this._lblRepository.TabIndex = 0;
            this._lblRepository.Text = "Repository";
            // 
            // _tbRepositoryName
            // 
            this._tbRepositoryName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._tbRepositoryName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._tbRepositoryName.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this._tbRepositoryName.Location = new System.Drawing.Point(66, 6);
            this._tbRepositoryName.Name = "_tbRepositoryName";
            this._tbRepositoryName.Size = new System.Drawing.Size(158, 21);
            this._tbRepositoryName.TabIndex = 1;
            // 
            // _clearRepoNameButton
            // 
            this._clearRepoNameButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._clearRepoNameButton.AutoSize = true;
            this._clearRepoNameButton.Image = ((System.Drawing.Image)(resources.GetObject("_clearRepoNameButton.Image")));
            this._clearRepoNameButton.Location = new System.Drawing.Point(230, 5);
            this._clearRepoNameButton.Name = "_clearRepoNameButton";
            this._clearRepoNameButton.Size = new System.Drawing.Size(22, 22);
            this._clearRepoNameButton.TabIndex = 2;
            this._clearRepoNameButton.UseVisualStyleBackColor = true;
            this._clearRepoNameButton.Click += new System.EventHandler(this._clearRepoNameButton_Click);
            // 
            // _tlpMain
            // 
            this._tlpMain.AutoSize = true;
            this._tlpMain.ColumnCount = 3;
            this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tlpMain.Controls.Add(this._lblRepository, 0, 0);
            this._tlpMain.Controls.Add(this._clearRepoNameButton, 2, 0);
            this._tlpMain.Controls.Add(this._tbRepositoryName, 1, 0);
            this._tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tlpMain.Location = new System.Drawing.Point(0, 0);
            this._tlpMain.Name = "_tlpMain";
            this._tlpMain.RowCount = 1;
            this._tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tlpMain.Size = new System.Drawing.Size(255, 33);
            this._tlpMain.TabIndex = 3;
            // 
            // RepositoryControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._tlpMain);
            this.Name = "RepositoryControl";
            this.Size = new System.Drawing.Size(255, 33);
            this._tlpMain.ResumeLayout(false);
            this._tlpMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _lblRepository;
        private System.Windows.Forms.ComboBox _tbRepositoryName;
        private System.Windows.Forms.Button _clearRepoNameButton;
        private System.Windows.Forms.ToolTip _toolTip1;
        private System.Windows.Forms.TableLayoutPanel _tlpMain;
    }
}
