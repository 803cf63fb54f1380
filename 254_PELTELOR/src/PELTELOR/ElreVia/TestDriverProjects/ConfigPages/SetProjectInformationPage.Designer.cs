using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.TestDriverProjects;
namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
	public partial class SetProjectInformationPage
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Alle verwendeten Ressourcen bereinigen.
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SetProjectInformationPage));
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._companyCheckBox = new System.Windows.Forms.CheckBox();
			this._titleCheckBox = new System.Windows.Forms.CheckBox();
			this._versionCheckBox = new System.Windows.Forms.CheckBox();
			this._libraryCategoriesCheckBox = new System.Windows.Forms.CheckBox();
			this._defaultNamespaceCheckBox = new System.Windows.Forms.CheckBox();
			this._authorCheckBox = new System.Windows.Forms.CheckBox();
			this._descriptionCheckBox = new System.Windows.Forms.CheckBox();
			this._autoGeneratePousCheckBox = new System.Windows.Forms.CheckBox();
			this._companyTextBox = new System.Windows.Forms.TextBox();
			this._titleTextBox = new System.Windows.Forms.TextBox();
			this._versionTextBox = new System.Windows.Forms.TextBox();
			this._libraryCategoriesTextBox = new System.Windows.Forms.TextBox();
			this._defaultNamespaceTextBox = new System.Windows.Forms.TextBox();
			this._authorTextBox = new System.Windows.Forms.TextBox();
			this._libraryCategoriesButton = new System.Windows.Forms.Button();
			this._releasedCheckBox = new System.Windows.Forms.CheckBox();
			this._descriptionTextBox = new System.Windows.Forms.TextBox();
			this._helpLabel = new System.Windows.Forms.Label();
			this._propertiesGroupBox = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.tableLayoutPanel1.SuspendLayout();
			this._propertiesGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._companyCheckBox, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._titleCheckBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._versionCheckBox, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this._libraryCategoriesCheckBox, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._defaultNamespaceCheckBox, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this._authorCheckBox, 0, 5);
			this.tableLayoutPanel1.Controls.Add(this._descriptionCheckBox, 0, 6);
			this.tableLayoutPanel1.Controls.Add(this._autoGeneratePousCheckBox, 0, 7);
			this.tableLayoutPanel1.Controls.Add(this._companyTextBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._titleTextBox, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._versionTextBox, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this._libraryCategoriesTextBox, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this._defaultNamespaceTextBox, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this._authorTextBox, 1, 5);
			this.tableLayoutPanel1.Controls.Add(this._libraryCategoriesButton, 2, 3);
			this.tableLayoutPanel1.Controls.Add(this._releasedCheckBox, 2, 2);
			this.tableLayoutPanel1.Controls.Add(this._descriptionTextBox, 1, 6);
			this.tableLayoutPanel1.Controls.Add(this._helpLabel, 0, 8);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _companyCheckBox
			// 
			resources.ApplyResources(this._companyCheckBox, "_companyCheckBox");
			this._companyCheckBox.Name = "_companyCheckBox";
			this._companyCheckBox.UseVisualStyleBackColor = true;
			this._companyCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _titleCheckBox
			// 
			resources.ApplyResources(this._titleCheckBox, "_titleCheckBox");
			this._titleCheckBox.Name = "_titleCheckBox";
			this._titleCheckBox.UseVisualStyleBackColor = true;
			this._titleCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _versionCheckBox
			// 
			resources.ApplyResources(this._versionCheckBox, "_versionCheckBox");
			this._versionCheckBox.Name = "_versionCheckBox";
			this._versionCheckBox.UseVisualStyleBackColor = true;
			this._versionCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _libraryCategoriesCheckBox
			// 
			resources.ApplyResources(this._libraryCategoriesCheckBox, "_libraryCategoriesCheckBox");
			this._libraryCategoriesCheckBox.Name = "_libraryCategoriesCheckBox";
			this._libraryCategoriesCheckBox.UseVisualStyleBackColor = true;
			this._libraryCategoriesCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _defaultNamespaceCheckBox
			// 
			resources.ApplyResources(this._defaultNamespaceCheckBox, "_defaultNamespaceCheckBox");
			this._defaultNamespaceCheckBox.Name = "_defaultNamespaceCheckBox";
			this._defaultNamespaceCheckBox.UseVisualStyleBackColor = true;
			this._defaultNamespaceCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _authorCheckBox
			// 
			resources.ApplyResources(this._authorCheckBox, "_authorCheckBox");
			this._authorCheckBox.Name = "_authorCheckBox";
			this._authorCheckBox.UseVisualStyleBackColor = true;
			this._authorCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _descriptionCheckBox
			// 
			resources.ApplyResources(this._descriptionCheckBox, "_descriptionCheckBox");
			this._descriptionCheckBox.Name = "_descriptionCheckBox";
			this._descriptionCheckBox.UseVisualStyleBackColor = true;
			this._descriptionCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _autoGeneratePousCheckBox
			// 
			resources.ApplyResources(this._autoGeneratePousCheckBox, "_autoGeneratePousCheckBox");
			this.tableLayoutPanel1.SetColumnSpan(this._autoGeneratePousCheckBox, 3);
			this._autoGeneratePousCheckBox.Name = "_autoGeneratePousCheckBox";
			this._autoGeneratePousCheckBox.ThreeState = true;
			this._autoGeneratePousCheckBox.UseVisualStyleBackColor = true;
			this._autoGeneratePousCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _companyTextBox
			// 
			resources.ApplyResources(this._companyTextBox, "_companyTextBox");
			this.tableLayoutPanel1.SetColumnSpan(this._companyTextBox, 2);
			this._companyTextBox.Name = "_companyTextBox";
			this._companyTextBox.TextChanged += new System.EventHandler(this._companyTextBox_TextChanged);
			this._companyTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _titleTextBox
			// 
			resources.ApplyResources(this._titleTextBox, "_titleTextBox");
			this.tableLayoutPanel1.SetColumnSpan(this._titleTextBox, 2);
			this._titleTextBox.Name = "_titleTextBox";
			this._titleTextBox.TextChanged += new System.EventHandler(this._titleTextBox_TextChanged);
			this._titleTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _versionTextBox
			// 
			resources.ApplyResources(this._versionTextBox, "_versionTextBox");
			this._versionTextBox.Name = "_versionTextBox";
			this._versionTextBox.TextChanged += new System.EventHandler(this._versionTextBox_TextChanged);
			this._versionTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _libraryCategoriesTextBox
			// 
			resources.ApplyResources(this._libraryCategoriesTextBox, "_libraryCategoriesTextBox");
			this._libraryCategoriesTextBox.Name = "_libraryCategoriesTextBox";
			this._libraryCategoriesTextBox.ReadOnly = true;
			this._libraryCategoriesTextBox.TextChanged += new System.EventHandler(this._libraryCategoriesTextBox_TextChanged);
			this._libraryCategoriesTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _defaultNamespaceTextBox
			// 
			resources.ApplyResources(this._defaultNamespaceTextBox, "_defaultNamespaceTextBox");
			this.tableLayoutPanel1.SetColumnSpan(this._defaultNamespaceTextBox, 2);
			this._defaultNamespaceTextBox.Name = "_defaultNamespaceTextBox";
			this._defaultNamespaceTextBox.TextChanged += new System.EventHandler(this._defaultNamespaceTextBox_TextChanged);
			this._defaultNamespaceTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _authorTextBox
			// 
			resources.ApplyResources(this._authorTextBox, "_authorTextBox");
			this.tableLayoutPanel1.SetColumnSpan(this._authorTextBox, 2);
			this._authorTextBox.Name = "_authorTextBox";
			this._authorTextBox.TextChanged += new System.EventHandler(this._authorTextBox_TextChanged);
			this._authorTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _libraryCategoriesButton
			// 
			resources.ApplyResources(this._libraryCategoriesButton, "_libraryCategoriesButton");
			this._libraryCategoriesButton.Name = "_libraryCategoriesButton";
			this._libraryCategoriesButton.UseVisualStyleBackColor = true;
			this._libraryCategoriesButton.Click += new System.EventHandler(this._libraryCategoriesButton_Click);
			// 
			// _releasedCheckBox
			// 
			resources.ApplyResources(this._releasedCheckBox, "_releasedCheckBox");
			this._releasedCheckBox.Name = "_releasedCheckBox";
			this._releasedCheckBox.ThreeState = true;
			this._releasedCheckBox.UseVisualStyleBackColor = true;
			this._releasedCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _descriptionTextBox
			// 
			this.tableLayoutPanel1.SetColumnSpan(this._descriptionTextBox, 2);
			resources.ApplyResources(this._descriptionTextBox, "_descriptionTextBox");
			this._descriptionTextBox.Name = "_descriptionTextBox";
			this._descriptionTextBox.TextChanged += new System.EventHandler(this._descriptionTextBox_TextChanged);
			this._descriptionTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _helpLabel
			// 
			resources.ApplyResources(this._helpLabel, "_helpLabel");
			this.tableLayoutPanel1.SetColumnSpan(this._helpLabel, 4);
			this._helpLabel.Name = "_helpLabel";
			// 
			// _propertiesGroupBox
			// 
			resources.ApplyResources(this._propertiesGroupBox, "_propertiesGroupBox");
			this._propertiesGroupBox.Controls.Add(this.tableLayoutPanel1);
			this._propertiesGroupBox.Name = "_propertiesGroupBox";
			this._propertiesGroupBox.TabStop = false;
			// 
			// SetProjectInformationPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._propertiesGroupBox);
			this.Name = "SetProjectInformationPage";
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this._propertiesGroupBox.ResumeLayout(false);
			this._propertiesGroupBox.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;
		private TableLayoutPanel tableLayoutPanel1;
		private CheckBox _companyCheckBox;
		private CheckBox _titleCheckBox;
		private CheckBox _versionCheckBox;
		private CheckBox _libraryCategoriesCheckBox;
		private CheckBox _defaultNamespaceCheckBox;
		private CheckBox _authorCheckBox;
		private CheckBox _descriptionCheckBox;
		private CheckBox _autoGeneratePousCheckBox;
		private TextBox _companyTextBox;
		private TextBox _titleTextBox;
		private TextBox _versionTextBox;
		private TextBox _libraryCategoriesTextBox;
		private TextBox _defaultNamespaceTextBox;
		private TextBox _authorTextBox;
		private Button _libraryCategoriesButton;
		private CheckBox _releasedCheckBox;
		private TextBox _descriptionTextBox;
		private Label _helpLabel;
		private GroupBox _propertiesGroupBox;
		#endregion
	}
}
