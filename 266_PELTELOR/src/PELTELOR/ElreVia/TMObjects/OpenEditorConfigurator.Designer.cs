namespace PELTELOR.ElreVia.TMObjects
{
    partial class OpenEditorConfigurator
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OpenEditorConfigurator));
            this._selectObject = new PELTELOR.ElreVia.TMObjects.Utility_Controls.SelectObjectControl();
            this.SuspendLayout();
            // 
            // _selectObject
            // 
            resources.ApplyResources(this._selectObject, "_selectObject");
            this._selectObject.Name = "_selectObject";
            this._selectObject.ObjectPath = "";
            this._selectObject.Title = "Editor for Object:";
            this._selectObject.UseObjectManagerPath = false;
            // 
            // OpenEditorConfigurator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._selectObject);
            this.Name = "OpenEditorConfigurator";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion

        private Utility_Controls.SelectObjectControl _selectObject;
    }
}
