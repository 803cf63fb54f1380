// Missing code of part 251 (the settings page of ForceVariable, not shipped with it), written for this build.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
	/// <summary>
	/// Settings of ForceVariable: the variable, the mode (force, unforce, unforce and restore) and the value to
	/// force or restore.
	/// </summary>
	public class ForceVariablePage : UserControl, ITestCaseConfiguratorPage2
	{
		public ForceVariablePage(ITestAction action)
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			_variableEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			_variableEditor.InputAssistantCategories = EditorHelpers.VariableInputAssistantCategories;
			_variableEditor.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);
			_variableEditor.Control.Dock = DockStyle.Fill;
			_variableEditor.Control.Validating += OnValidating_SaveAndValidate;
			_modeComboBox.Items.AddRange(new object[] { TestActionForceVariable.MODE_FORCE, TestActionForceVariable.MODE_UNFORCE, TestActionForceVariable.MODE_UNFORCEANDRESTORE });
			_modeComboBox.Dock = DockStyle.Fill;
			_modeComboBox.Validating += OnValidating_SaveAndValidate;
			_valueTextBox.Dock = DockStyle.Fill;
			_valueTextBox.Validating += OnValidating_SaveAndValidate;
			_errorProvider.ContainerControl = this;

			var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, RowCount = 3 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			table.Controls.Add(new Label { Text = "Variable:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			table.Controls.Add(_variableEditor.Control, 1, 0);
			table.Controls.Add(new Label { Text = "Mode:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			table.Controls.Add(_modeComboBox, 1, 1);
			table.Controls.Add(new Label { Text = "Value:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 2);
			table.Controls.Add(_valueTextBox, 1, 2);
			Controls.Add(table);
		}

		public string PageName => null;

		public Control Control => this;

		public bool CanSave => true;

		public void Save()
		{
			_dataAccess.UpdateString(TestActionForceVariable.CFG_FORCEVARIABLE, _variableEditor.Text);
			_dataAccess.UpdateString(TestActionForceVariable.CFG_FORCEMODE, _modeComboBox.Text);
			_dataAccess.UpdateString(TestActionForceVariable.CFG_FORCEVALUE, _valueTextBox.Text);
		}

		public void Reload()
		{
			_variableEditor.Text = _dataAccess.ReadString(TestActionForceVariable.CFG_FORCEVARIABLE, string.Empty);
			_modeComboBox.Text = _dataAccess.ReadString(TestActionForceVariable.CFG_FORCEMODE, TestActionForceVariable.MODE_FORCE);
			_valueTextBox.Text = _dataAccess.ReadString(TestActionForceVariable.CFG_FORCEVALUE, string.Empty);
			if (_action.Configuration.Count == 0)
			{
				Save();
			}
			Validate(out _, out _);
		}

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			Save();
			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid) => false;

		public void ExecuteStandardCommand(Guid commandGuid) =>
			throw new InvalidOperationException(Strings.Error_NotSupported);

		/// <summary>Marks every faulty field; reports the first.</summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			_errorProvider.SetError(_variableEditor.Control, "");
			_errorProvider.SetError(_modeComboBox, "");
			_errorProvider.SetError(_valueTextBox, "");

			ICollection<IMessage> messages = TestActionForceVariable.ValidateConfiguration(_action);
			foreach (IMessage msg in messages)
			{
				if (!(msg is IConfigurationMessage confMsg))
					continue;
				Control control;
				switch (confMsg.Name)
				{
					case TestActionForceVariable.CFG_FORCEMODE:
						control = _modeComboBox;
						break;
					case TestActionForceVariable.CFG_FORCEVALUE:
						control = _valueTextBox;
						break;
					default:
						control = _variableEditor.Control;
						break;
				}
				_errorProvider.SetError(control, confMsg.Text);
				if (failedControl == null)
				{
					stMessage = confMsg.Text;
					failedControl = control;
				}
			}
			return failedControl == null;
		}

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			SaveAndValidate(out _, out _);
		}

		readonly ISingleLineIECTextEditor _variableEditor;
		readonly ComboBox _modeComboBox = new ComboBox();
		readonly TextBox _valueTextBox = new TextBox();
		readonly ErrorProvider _errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
		readonly ITestAction _action;
		readonly ITestDataAccess _dataAccess;
	}
}
