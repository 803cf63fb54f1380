namespace PELTELOR.ElreVia.TMObjects
{
	partial class CloseEditorConfigurator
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloseEditorConfigurator));
			this._selectObject = new PELTELOR.ElreVia.TMObjects.Utility_Controls.SelectObjectControl();
			this._closeAllEditors = new System.Windows.Forms.CheckBox();
			this._labelTimeout = new System.Windows.Forms.Label();
			this._textBoxTimeout = new System.Windows.Forms.TextBox();
			this.toolTipTimeout = new System.Windows.Forms.ToolTip(this.components);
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
			// _closeAllEditors
			// 
			resources.ApplyResources(this._closeAllEditors, "_closeAllEditors");
			this._closeAllEditors.Name = "_closeAllEditors";
			this._closeAllEditors.UseVisualStyleBackColor = true;
			this._closeAllEditors.CheckedChanged += new System.EventHandler(this._closeAllEditors_CheckedChanged);
			// 
			// _labelTimeout
			// 
			resources.ApplyResources(this._labelTimeout, "_labelTimeout");
			this._labelTimeout.Name = "_labelTimeout";
			// 
			// _textBoxTimeout
			// 
			resources.ApplyResources(this._textBoxTimeout, "_textBoxTimeout");
			this._textBoxTimeout.Name = "_textBoxTimeout";
			// 
			// toolTipTimeout
			// 
			this.toolTipTimeout.AutomaticDelay = 200;
			this.toolTipTimeout.AutoPopDelay = 5000;
			this.toolTipTimeout.InitialDelay = 200;
			this.toolTipTimeout.ReshowDelay = 40;
			// 
			// CloseEditorConfigurator
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._textBoxTimeout);
			this.Controls.Add(this._labelTimeout);
			this.Controls.Add(this._closeAllEditors);
			this.Controls.Add(this._selectObject);
			this.Name = "CloseEditorConfigurator";
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private Utility_Controls.SelectObjectControl _selectObject;
		private System.Windows.Forms.CheckBox _closeAllEditors;
		private System.Windows.Forms.Label _labelTimeout;
		private System.Windows.Forms.TextBox _textBoxTimeout;
		private System.Windows.Forms.ToolTip toolTipTimeout;
	}
}
