namespace PELTELOR.ElreVia.CNCEditor
{
	partial class InfoPage
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InfoPage));
			this.m_tbProgramLines = new System.Windows.Forms.TextBox();
			this.m_labelProgramLines = new System.Windows.Forms.Label();
			this.m_tbProgramName = new System.Windows.Forms.TextBox();
			this.m_labelProgramName = new System.Windows.Forms.Label();
			this.m_tbPathObjects = new System.Windows.Forms.TextBox();
			this.m_labelPathObjects = new System.Windows.Forms.Label();
			this.m_tbPathLength = new System.Windows.Forms.TextBox();
			this.m_labelPathLength = new System.Windows.Forms.Label();
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_tbError = new System.Windows.Forms.TextBox();
			this.m_labelError = new System.Windows.Forms.Label();
			this.m_labelDuration = new System.Windows.Forms.Label();
			this.m_tbDuration = new System.Windows.Forms.TextBox();
			this.m_labelVersion = new System.Windows.Forms.Label();
			this.m_tbVersion = new System.Windows.Forms.TextBox();
			this.m_btGenCode = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_tbProgramLines
			// 
			resources.ApplyResources(this.m_tbProgramLines, "m_tbProgramLines");
			this.m_tbProgramLines.Name = "m_tbProgramLines";
			this.m_tbProgramLines.ReadOnly = true;
			this.m_tbProgramLines.TabStop = false;
			// 
			// m_labelProgramLines
			// 
			resources.ApplyResources(this.m_labelProgramLines, "m_labelProgramLines");
			this.m_labelProgramLines.Name = "m_labelProgramLines";
			// 
			// m_tbProgramName
			// 
			resources.ApplyResources(this.m_tbProgramName, "m_tbProgramName");
			this.m_tbProgramName.Name = "m_tbProgramName";
			this.m_tbProgramName.ReadOnly = true;
			this.m_tbProgramName.TabStop = false;
			// 
			// m_labelProgramName
			// 
			resources.ApplyResources(this.m_labelProgramName, "m_labelProgramName");
			this.m_labelProgramName.Name = "m_labelProgramName";
			// 
			// m_tbPathObjects
			// 
			resources.ApplyResources(this.m_tbPathObjects, "m_tbPathObjects");
			this.m_tbPathObjects.Name = "m_tbPathObjects";
			this.m_tbPathObjects.ReadOnly = true;
			this.m_tbPathObjects.TabStop = false;
			// 
			// m_labelPathObjects
			// 
			resources.ApplyResources(this.m_labelPathObjects, "m_labelPathObjects");
			this.m_labelPathObjects.Name = "m_labelPathObjects";
			// 
			// m_tbPathLength
			// 
			resources.ApplyResources(this.m_tbPathLength, "m_tbPathLength");
			this.m_tbPathLength.Name = "m_tbPathLength";
			this.m_tbPathLength.ReadOnly = true;
			this.m_tbPathLength.TabStop = false;
			// 
			// m_labelPathLength
			// 
			resources.ApplyResources(this.m_labelPathLength, "m_labelPathLength");
			this.m_labelPathLength.Name = "m_labelPathLength";
			// 
			// m_btOK
			// 
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.UseVisualStyleBackColor = true;
			this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
			// 
			// m_tbError
			// 
			resources.ApplyResources(this.m_tbError, "m_tbError");
			this.m_tbError.Name = "m_tbError";
			this.m_tbError.ReadOnly = true;
			this.m_tbError.TabStop = false;
			// 
			// m_labelError
			// 
			resources.ApplyResources(this.m_labelError, "m_labelError");
			this.m_labelError.Name = "m_labelError";
			// 
			// m_labelDuration
			// 
			resources.ApplyResources(this.m_labelDuration, "m_labelDuration");
			this.m_labelDuration.Name = "m_labelDuration";
			// 
			// m_tbDuration
			// 
			resources.ApplyResources(this.m_tbDuration, "m_tbDuration");
			this.m_tbDuration.Name = "m_tbDuration";
			this.m_tbDuration.ReadOnly = true;
			this.m_tbDuration.TabStop = false;
			// 
			// m_labelVersion
			// 
			resources.ApplyResources(this.m_labelVersion, "m_labelVersion");
			this.m_labelVersion.Name = "m_labelVersion";
			// 
			// m_tbVersion
			// 
			resources.ApplyResources(this.m_tbVersion, "m_tbVersion");
			this.m_tbVersion.Name = "m_tbVersion";
			this.m_tbVersion.ReadOnly = true;
			this.m_tbVersion.TabStop = false;
			// 
			// m_btGenCode
			// 
			resources.ApplyResources(this.m_btGenCode, "m_btGenCode");
			this.m_btGenCode.Name = "m_btGenCode";
			this.m_btGenCode.UseVisualStyleBackColor = true;
			this.m_btGenCode.Click += new System.EventHandler(this.m_btGenCode_Click);
			// 
			// InfoPage
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btOK;
			this.Controls.Add(this.m_btGenCode);
			this.Controls.Add(this.m_tbVersion);
			this.Controls.Add(this.m_labelVersion);
			this.Controls.Add(this.m_tbDuration);
			this.Controls.Add(this.m_labelDuration);
			this.Controls.Add(this.m_tbError);
			this.Controls.Add(this.m_labelError);
			this.Controls.Add(this.m_btOK);
			this.Controls.Add(this.m_tbPathLength);
			this.Controls.Add(this.m_labelPathLength);
			this.Controls.Add(this.m_tbPathObjects);
			this.Controls.Add(this.m_labelPathObjects);
			this.Controls.Add(this.m_tbProgramLines);
			this.Controls.Add(this.m_labelProgramLines);
			this.Controls.Add(this.m_tbProgramName);
			this.Controls.Add(this.m_labelProgramName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InfoPage";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox m_tbProgramLines;
		private System.Windows.Forms.Label m_labelProgramLines;
		private System.Windows.Forms.TextBox m_tbProgramName;
		private System.Windows.Forms.Label m_labelProgramName;
		private System.Windows.Forms.TextBox m_tbPathObjects;
		private System.Windows.Forms.Label m_labelPathObjects;
		private System.Windows.Forms.TextBox m_tbPathLength;
		private System.Windows.Forms.Label m_labelPathLength;
		private System.Windows.Forms.Button m_btOK;
		private System.Windows.Forms.TextBox m_tbError;
		private System.Windows.Forms.Label m_labelError;
		private System.Windows.Forms.Label m_labelDuration;
		private System.Windows.Forms.TextBox m_tbDuration;
		private System.Windows.Forms.Label m_labelVersion;
		private System.Windows.Forms.TextBox m_tbVersion;
		private System.Windows.Forms.Button m_btGenCode;
	}
}
