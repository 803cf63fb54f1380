namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.AssertionGeneration
{
	partial class AssertionFunctionObjectFactoryWizard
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssertionFunctionObjectFactoryWizard));
			this.tbAssertType = new System.Windows.Forms.TextBox();
			this.m_lblName = new System.Windows.Forms.Label();
			this.m_lblImplementationType = new System.Windows.Forms.Label();
			this.m_cbImplementationType = new System.Windows.Forms.ComboBox();
			this.m_grpImplementation = new System.Windows.Forms.GroupBox();
			this.m_cbGenerateComments = new System.Windows.Forms.CheckBox();
			this.m_cbGenerateTemplate = new System.Windows.Forms.CheckBox();
			this.btnInputAssistant = new System.Windows.Forms.Button();
			this.tbDatatype = new System.Windows.Forms.TextBox();
			this.lblDatatype = new System.Windows.Forms.Label();
			this.lblAssertType = new System.Windows.Forms.Label();
			this.tbFuncName = new System.Windows.Forms.TextBox();
			this.m_grpImplementation.SuspendLayout();
			this.SuspendLayout();
			// 
			// tbAssertType
			// 
			resources.ApplyResources(this.tbAssertType, "tbAssertType");
			this.tbAssertType.Name = "tbAssertType";
			// 
			// m_lblName
			// 
			resources.ApplyResources(this.m_lblName, "m_lblName");
			this.m_lblName.Name = "m_lblName";
			// 
			// m_lblImplementationType
			// 
			resources.ApplyResources(this.m_lblImplementationType, "m_lblImplementationType");
			this.m_lblImplementationType.Name = "m_lblImplementationType";
			// 
			// m_cbImplementationType
			// 
			resources.ApplyResources(this.m_cbImplementationType, "m_cbImplementationType");
			this.m_cbImplementationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_cbImplementationType.FormattingEnabled = true;
			this.m_cbImplementationType.Name = "m_cbImplementationType";
			// 
			// m_grpImplementation
			// 
			this.m_grpImplementation.Controls.Add(this.m_cbGenerateComments);
			this.m_grpImplementation.Controls.Add(this.m_cbGenerateTemplate);
			this.m_grpImplementation.Controls.Add(this.m_lblImplementationType);
			this.m_grpImplementation.Controls.Add(this.m_cbImplementationType);
			resources.ApplyResources(this.m_grpImplementation, "m_grpImplementation");
			this.m_grpImplementation.Name = "m_grpImplementation";
			this.m_grpImplementation.TabStop = false;
			// 
			// m_cbGenerateComments
			// 
			resources.ApplyResources(this.m_cbGenerateComments, "m_cbGenerateComments");
			this.m_cbGenerateComments.Checked = true;
			this.m_cbGenerateComments.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_cbGenerateComments.Name = "m_cbGenerateComments";
			this.m_cbGenerateComments.UseVisualStyleBackColor = true;
			// 
			// m_cbGenerateTemplate
			// 
			resources.ApplyResources(this.m_cbGenerateTemplate, "m_cbGenerateTemplate");
			this.m_cbGenerateTemplate.Checked = true;
			this.m_cbGenerateTemplate.CheckState = System.Windows.Forms.CheckState.Checked;
			this.m_cbGenerateTemplate.Name = "m_cbGenerateTemplate";
			this.m_cbGenerateTemplate.UseVisualStyleBackColor = true;
			// 
			// btnInputAssistant
			// 
			resources.ApplyResources(this.btnInputAssistant, "btnInputAssistant");
			this.btnInputAssistant.Name = "btnInputAssistant";
			this.btnInputAssistant.UseVisualStyleBackColor = true;
			// 
			// tbDatatype
			// 
			resources.ApplyResources(this.tbDatatype, "tbDatatype");
			this.tbDatatype.Name = "tbDatatype";
			// 
			// lblDatatype
			// 
			resources.ApplyResources(this.lblDatatype, "lblDatatype");
			this.lblDatatype.Name = "lblDatatype";
			// 
			// lblAssertType
			// 
			resources.ApplyResources(this.lblAssertType, "lblAssertType");
			this.lblAssertType.Name = "lblAssertType";
			// 
			// tbFuncName
			// 
			resources.ApplyResources(this.tbFuncName, "tbFuncName");
			this.tbFuncName.Name = "tbFuncName";
			this.tbFuncName.ReadOnly = true;
			// 
			// AssertionFunctionObjectFactoryWizard
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tbFuncName);
			this.Controls.Add(this.btnInputAssistant);
			this.Controls.Add(this.tbDatatype);
			this.Controls.Add(this.lblAssertType);
			this.Controls.Add(this.lblDatatype);
			this.Controls.Add(this.m_grpImplementation);
			this.Controls.Add(this.m_lblName);
			this.Controls.Add(this.tbAssertType);
			this.Name = "AssertionFunctionObjectFactoryWizard";
			this.m_grpImplementation.ResumeLayout(false);
			this.m_grpImplementation.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckBox m_cbGenerateComments;
		private System.Windows.Forms.TextBox tbAssertType;
		private System.Windows.Forms.Label m_lblName;
		private System.Windows.Forms.Label m_lblImplementationType;
		private System.Windows.Forms.ComboBox m_cbImplementationType;
		private System.Windows.Forms.GroupBox m_grpImplementation;
		private System.Windows.Forms.CheckBox m_cbGenerateTemplate;
		private System.Windows.Forms.Button btnInputAssistant;
		private System.Windows.Forms.TextBox tbDatatype;
		private System.Windows.Forms.Label lblDatatype;
		private System.Windows.Forms.Label lblAssertType;
		private System.Windows.Forms.TextBox tbFuncName;
	}
}
