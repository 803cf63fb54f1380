namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    partial class AddVersionInformationPage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.labelName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.addVersionInformationModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.textBoxVersion = new System.Windows.Forms.TextBox();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.addVersionInformationModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
			this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(4, 6);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(95, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Component Name:";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(4, 32);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(45, 13);
            this.labelVersion.TabIndex = 2;
            this.labelVersion.Text = "Version:";
            // 
            // textBoxName
            // 
            this.textBoxName.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addVersionInformationModelBindingSource, "Name", true));
            this.textBoxName.Location = new System.Drawing.Point(105, 3);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(190, 20);
            this.textBoxName.TabIndex = 1;
            // 
            // addVersionInformationModelBindingSource
            // 
            this.addVersionInformationModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TestDrvTestReport.ConfigPages.AddVersionInformationModel);
            // 
            // textBoxVersion
            // 
            this.textBoxVersion.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addVersionInformationModelBindingSource, "Version", true));
            this.textBoxVersion.Location = new System.Drawing.Point(105, 29);
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.Size = new System.Drawing.Size(190, 20);
            this.textBoxVersion.TabIndex = 3;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.DataSource = this.addVersionInformationModelBindingSource;
            // 
            // AddVersionInformationPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.textBoxVersion);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelName);
            this.Name = "AddVersionInformationPage";
            this.Size = new System.Drawing.Size(333, 59);
            ((System.ComponentModel.ISupportInitialize)(this.addVersionInformationModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.TextBox textBoxVersion;
        private System.Windows.Forms.BindingSource addVersionInformationModelBindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider1;
    }
}
