/*
 * Shows a modal picker listing names in a combo box. The caller sets the window and label titles
 * through the constructor, fills the list with FillList, shows the dialog and reads Selection.
 * Selection follows SelectedIndexChanged, and the OK and Cancel buttons set the dialog result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	public class SelectComponentForm : Form
	{

		private string _Selection;

		private IContainer components;
		private ComboBox _availableComponentsComboBox;
		private Label _label;
		private Button _okButton;
		private Button button2;

		public SelectComponentForm()
		{
			InitializeComponent();
		}

		public SelectComponentForm(string stFormTitle, string stListTitle)
			: this()
		{
			this.Text = stFormTitle;
			_label.Text = stListTitle;
		}

		public void FillList(List<string> listCmpNames)
		{
			// Binds the list directly as the data source; Selection remains null until the combo
			// box raises SelectedIndexChanged.
			_availableComponentsComboBox.DataSource = listCmpNames;
		}

		public string Selection
		{
			get
			{
				return _Selection;
			}

		}

		private void _availableComponentsComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The cast assumes the bound items are strings, as FillList supplies.
			_Selection = (string)_availableComponentsComboBox.SelectedItem;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SelectComponentForm));
			this._availableComponentsComboBox = new ComboBox();
			this._label = new Label();
			this._okButton = new Button();
			this.button2 = new Button();
			this.SuspendLayout();
			// 
			// _availableComponentsComboBox
			// 
			this._availableComponentsComboBox.FormattingEnabled = true;
			resources.ApplyResources(this._availableComponentsComboBox, "_availableComponentsComboBox");
			this._availableComponentsComboBox.Name = "_availableComponentsComboBox";
			this._availableComponentsComboBox.SelectedIndexChanged += new EventHandler(this._availableComponentsComboBox_SelectedIndexChanged);
			// 
			// _label
			// 
			resources.ApplyResources(this._label, "_label");
			this._label.Name = "_label";
			// 
			// _okButton
			// 
			this._okButton.DialogResult = DialogResult.OK;
			resources.ApplyResources(this._okButton, "_okButton");
			this._okButton.Name = "_okButton";
			this._okButton.UseVisualStyleBackColor = true;
			// 
			// button2
			// 
			this.button2.DialogResult = DialogResult.Cancel;
			resources.ApplyResources(this.button2, "button2");
			this.button2.Name = "button2";
			this.button2.UseVisualStyleBackColor = true;
			// 
			// SelectComponentForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.button2);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._label);
			this.Controls.Add(this._availableComponentsComboBox);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectComponentForm";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
