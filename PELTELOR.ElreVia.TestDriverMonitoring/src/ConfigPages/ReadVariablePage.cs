// Missing code of part 251 (the settings page of ReadVariable, not shipped with it), written for this build.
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
	/// Settings of ReadVariable: the variable to read ("SReadVariable") and the output argument that receives its
	/// value (<see cref="TestActionReadVariable.CFG_SREADOUTPUT"/>).
	/// </summary>
	public class ReadVariablePage : UserControl, ITestCaseConfiguratorPage2
	{
		public ReadVariablePage(ITestAction action)
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			_variableEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			_variableEditor.InputAssistantCategories = EditorHelpers.VariableInputAssistantCategories;
			_variableEditor.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);
			_variableEditor.Control.Dock = DockStyle.Fill;
			_variableEditor.Control.Validating += OnValidating_SaveAndValidate;
			_outputTextBox.Dock = DockStyle.Fill;
			_outputTextBox.Validating += OnValidating_SaveAndValidate;
			_errorProvider.ContainerControl = this;

			var table = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, RowCount = 2 };
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			table.Controls.Add(new Label { Text = "Variable:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
			table.Controls.Add(_variableEditor.Control, 1, 0);
			table.Controls.Add(new Label { Text = "Output argument:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
			table.Controls.Add(_outputTextBox, 1, 1);
			Controls.Add(table);
		}

		public string PageName => null;

		public Control Control => this;

		public bool CanSave => true;

		public void Save()
		{
			_dataAccess.UpdateString("SReadVariable", _variableEditor.Text);
			_dataAccess.UpdateString(TestActionReadVariable.CFG_SREADOUTPUT, _outputTextBox.Text);
		}

		public void Reload()
		{
			_variableEditor.Text = _dataAccess.ReadString("SReadVariable", string.Empty);
			_outputTextBox.Text = _dataAccess.ReadString(TestActionReadVariable.CFG_SREADOUTPUT, string.Empty);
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
			_errorProvider.SetError(_outputTextBox, "");

			ICollection<IMessage> messages = TestActionReadVariable.ValidateConfiguration(_action);
			foreach (IMessage msg in messages)
			{
				if (!(msg is IConfigurationMessage confMsg))
					continue;
				Control control = confMsg.Name == TestActionReadVariable.CFG_SREADOUTPUT ? (Control)_outputTextBox : _variableEditor.Control;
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
		readonly TextBox _outputTextBox = new TextBox();
		readonly ErrorProvider _errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
		readonly ITestAction _action;
		readonly ITestDataAccess _dataAccess;
	}
}
