/*
 * Edits three string settings of a test action (a variable path, a loop count and a read delay)
 * through a data-access object built from that action. Reload fills the controls from the stored
 * strings, falling back to defaults. Save writes the controls' text back. Validate asks the action
 * for its validation messages and turns each configuration message into an error icon on the
 * control for that setting name. Each control's Validating event runs Save and then Validate, so
 * edits are stored and checked as soon as focus leaves a field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverMonitoring.ConfigPages
{
	[AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_monitoring_checkconstant.htm")]
	public partial class CheckConstantPage : UserControl, ITestCaseConfiguratorPage2
	{
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private readonly ISingleLineIECTextEditor _variableEditor;

		public CheckConstantPage(ITestAction action)
		{
			InitializeComponent();
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(_action);
			// The editor is created at runtime rather than by the designer, so
			// InitializeVariableEditor has to style it and place it inside the placeholder panel.
			_variableEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			InitializeVariableEditor();
			// A negative padding pulls the error icon back over the control's own edge instead of
			// placing it beside the control.
			_errorProvider.SetIconPadding(_variableEditor.Control, -20);
			_errorProvider.SetIconPadding(_countLoopNumericUpDown, -30);
			_errorProvider.SetIconPadding(_delayNumericUpDown, -30);

			// The numeric controls get this handler in the designer code, but the runtime editor
			// has to be wired here.
			_variableEditor.Control.Validating += OnValidating_SaveAndValidate;
		}

		#region Implementation of ITestCaseConfiguratorPage

		public string PageName
		{
			get { return null; }
		}

		public Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			_variableEditor.Text = _dataAccess.ReadString("SReadVariable", string.Empty);
			_countLoopNumericUpDown.Text = _dataAccess.ReadString("SCountLoops", "2");
            // The defaults "2" and "200" match the designer's starting values; 2 is also the loop
            // control's minimum.
            _delayNumericUpDown.Text = _dataAccess.ReadString("SReadDelay", "200");

			// After the initial Save & Validate, optional parameters are still NULL
			if (_action.Configuration.Count == 0)
			{
				// Saving writes the values just loaded, for example "2" and "200", so that all
				// three keys exist in the configuration.
				Save();
			}

			// Update Error Provider
			string stMessage;
			Control failedControl;
			// The result is discarded; this call only refreshes the error icons.
			Validate(out stMessage, out failedControl);
		}

		/// <summary>Saves and validates this page.</summary>
		/// <param name="stMessage">Returns an application error code and message</param>
		/// <param name="failedControl">If validation fails return the Control in failedControl</param>
		/// <returns>true, if validation succeeds</returns>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			// Validation reads the action's stored configuration, not the controls, so without
			// this step unsaved edits would go unchecked.
			Save();
			return Validate(out stMessage, out failedControl);
		}
		#endregion

		#region Implementation of ICommandTarget

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// CanExecuteStandardCommand returns false for every command, so callers that check it
			// first never reach this throw.
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}
		#endregion

		#region Helper
        
		private void InitializeVariableEditor()
		{
           
			// The editor takes on the panel's designer font, colours and tab order, and the panel
			// is then styled to look like a text box around it.
			_variableEditor.Font = _variableEditorPanel.Font;
			_variableEditor.ForeColor = _variableEditorPanel.ForeColor;
			_variableEditor.BackColor = _variableEditorPanel.BackColor;
			_variableEditor.Control.TabIndex = _variableEditorPanel.TabIndex;
			_variableEditor.Control.Dock = DockStyle.Fill;
            _variableEditorPanel.Padding = new Padding(0, 2, 2, 2);
            _variableEditorPanel.BackColor = SystemColors.Window;
			_variableEditorPanel.BorderStyle = BorderStyle.FixedSingle;
			_variableEditorPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			_variableEditorPanel.Controls.Add(_variableEditor.Control);

			_variableEditor.InputAssistantCategories = EditorHelpers.VariableInputAssistantCategories;
			_variableEditor.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);

		    // AcceptsTab is only switched off when the editor supports the newer interface, so
		    // that Tab moves focus to the next field.
		    ISingleLineIECTextEditor6 editor = _variableEditor as ISingleLineIECTextEditor6;
            if (editor != null)
            {
                editor.AcceptsTab = false;
            }
		}

		public void Save()
		{
            _dataAccess.UpdateString("SReadVariable", _variableEditor.Text);
            _dataAccess.UpdateString("SCountLoops", _countLoopNumericUpDown.Text);
            _dataAccess.UpdateString("SReadDelay", _delayNumericUpDown.Text);
		}

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>Validate page</summary>
		/// <param name="stMessage">Returns an application error code and message</param>
		/// <param name="failedControl">If validation fails return the Control in failedControl</param>
		/// <returns>true, if validation succeeds</returns>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Clear Error Provider
			_errorProvider.SetError(_variableEditor.Control, "");
            _errorProvider.SetError(_countLoopNumericUpDown, "");
            _errorProvider.SetError(_delayNumericUpDown, "");

			// Validate
			ICollection<IMessage> issues;
			IValidateableObject validateable = _action as IValidateableObject;
			if (validateable != null)
			{
				validateable.Validate();
				issues = validateable.ValidationMessages;
			}
			else
			{
                // Used when the action cannot validate itself.
                issues = TestActionCheckConstant.ValidateConfiguration(_action);
			}
			if (issues == null || issues.Count == 0)
			{
				return true;
			}

			// Show all messages of configuration page
			foreach (IMessage issue in issues)
			{
				IConfigurationMessage cfgIssue = issue as IConfigurationMessage;
				if (cfgIssue != null)
				{
					switch (cfgIssue.Name)
					{
                        case "SReadVariable":
							// Only the first matching message sets stMessage and failedControl.
							// Later messages still set icons, and a second message for the same
							// field replaces that field's icon text.
							if (failedControl == null)
							{
								stMessage = cfgIssue.Text;
								failedControl = _variableEditor.Control;
							}
							_errorProvider.SetError(_variableEditor.Control, cfgIssue.Text);
							break;
                        case "SCountLoops":
							if (failedControl == null)
							{
								stMessage = cfgIssue.Text;
								failedControl = _countLoopNumericUpDown;
							}
							_errorProvider.SetError(_countLoopNumericUpDown, cfgIssue.Text);
							break;
                        case "SReadDelay":
							if (failedControl == null)
							{
								stMessage = cfgIssue.Text;
								failedControl = _delayNumericUpDown;
							}
							_errorProvider.SetError(_delayNumericUpDown, cfgIssue.Text);
							break;
						// Unknown names and messages that are not configuration messages are
						// skipped, so they leave no icon and no failedControl.
						default: break;
					}
				}
			}
			// Returns true when issues exist but none of them names one of the three settings.
			return failedControl == null;
		}

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			// e.Cancel is left unchanged, so focus still moves on and the error icon alone marks
			// the field.
			SaveAndValidate(out stMessage, out failedControl);
		}
		#endregion
	}
}
