namespace PELTELOR.ElreVia.TMObjects
{
    partial class ExistsObjectConfigurator
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExistsObjectConfigurator));
            this._selectObject = new PELTELOR.ElreVia.TMObjects.Utility_Controls.SelectObjectControl();
            this._objectTypeTextBox = new System.Windows.Forms.TextBox();
            this._objectTypeLabel = new System.Windows.Forms.Label();
            this._objectTypeDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _selectObject
            // 
            resources.ApplyResources(this._selectObject, "_selectObject");
            this._selectObject.Name = "_selectObject";
            this._selectObject.ObjectPath = "";
            this._selectObject.Title = "Check for Object:";
            this._selectObject.UseObjectManagerPath = false;
            // 
            // _objectTypeTextBox
            // 
            resources.ApplyResources(this._objectTypeTextBox, "_objectTypeTextBox");
            this._objectTypeTextBox.Name = "_objectTypeTextBox";
            // 
            // _objectTypeLabel
            // 
            resources.ApplyResources(this._objectTypeLabel, "_objectTypeLabel");
            this._objectTypeLabel.Name = "_objectTypeLabel";
            // 
            // _objectTypeDescription
            // 
            resources.ApplyResources(this._objectTypeDescription, "_objectTypeDescription");
            this._objectTypeDescription.Cursor = System.Windows.Forms.Cursors.Default;
            this._objectTypeDescription.Name = "_objectTypeDescription";
            // 
            // ExistsObjectConfigurator
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._objectTypeDescription);
            this.Controls.Add(this._objectTypeLabel);
            this.Controls.Add(this._objectTypeTextBox);
            this.Controls.Add(this._selectObject);
            this.Name = "ExistsObjectConfigurator";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Utility_Controls.SelectObjectControl _selectObject;
        private System.Windows.Forms.TextBox _objectTypeTextBox;
        private System.Windows.Forms.Label _objectTypeLabel;
        private System.Windows.Forms.Label _objectTypeDescription;
    }
}
