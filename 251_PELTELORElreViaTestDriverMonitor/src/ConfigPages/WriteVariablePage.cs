/*
 * Edits two string settings of a test action: the variable to write and the value to write. The
 * constructor builds the designer controls, creates a single-line IEC editor through the component
 * manager and places it inside a bordered panel. Reload reads both settings into the controls and
 * Save writes them back. Validate maps messages named WriteVariable or WriteValue onto error
 * icons. Leaving either control raises Validating, which saves and then validates, so the stored
 * configuration follows each edit as focus moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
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
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_monitoring_writevariable.htm")]
	public class WriteVariablePage : UserControl, ITestCaseConfiguratorPage2
	{
		#region [rgn] Constructors (1)

		public WriteVariablePage(ITestAction action)
		{
			InitializeComponent();

			_action = action;
			// Save and Reload read and write both settings only through this data access, which is
			// created for this action.
			_dataAccess = Helpers.CreateTestDataAccess(_action);

			_variableEditor = ComponentManager.Singleton.CreateInstance<ISingleLineIECTextEditor>(Guids.SingleLineIECTextEditor);
			// This call must come after InitializeComponent, because it copies font, colours and
			// tab index from the designer-created panel and adds the editor to it.
			InitializeVariableEditor();

			// A negative padding draws the error icon over the right edge of the control rather
			// than beside it.
			_errorProvider.SetIconPadding(_variableEditor.Control, -20);
			_errorProvider.SetIconPadding(_valueTextBox, -20);

			// The value text box gets the same handler in InitializeComponent, but the editor is
			// created at runtime, so it is wired here.
			_variableEditor.Control.Validating += OnValidating_SaveAndValidate;
		}

		#endregion [rgn]

		#region [rgn] Private Methods (4)

		/// <summary>
		/// Clears old icons first, so the icons show only the latest run. When several messages
		/// match, the out values keep the first one. Each matching message still sets its control's
		/// icon, so a later message for the same control replaces the earlier icon text.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			_errorProvider.SetError(_variableEditor.Control, "");
			_errorProvider.SetError(_valueTextBox, "");

			ICollection<IMessage> validationMessages;

			// The action's own validation is preferred, and the static configuration check is the
			// fallback.
			if (_action is IValidateableObject valOject)
			{
				valOject.Validate();
				validationMessages = valOject.ValidationMessages;
			}
			else
			{
				validationMessages = TestActionWriteVariable.ValidateConfiguration(_action);
			}

			if (validationMessages == null || validationMessages.Count == 0)
			{
				return true;
			}

			// Messages that are not configuration messages, or whose name matches neither setting,
			// are skipped and cannot make this method return false.
			foreach (IMessage stMsg in validationMessages)
			{
				if (stMsg is IConfigurationMessage confMsg)
				{
					switch (confMsg.Name)
					{
						case "WriteVariable":
							if (failedControl == null)
							{
								stMessage = confMsg.Text;
								failedControl = _variableEditor.Control;
							}

							_errorProvider.SetError(_variableEditor.Control, confMsg.Text);
							break;
						case "WriteValue":
							if (failedControl == null)
							{
								stMessage = confMsg.Text;
								failedControl = _valueTextBox;
							}

							_errorProvider.SetError(_valueTextBox, confMsg.Text);
							break;
					}
				}
			}

			return (failedControl == null);
		}

		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Generated code")]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(WriteVariablePage));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._variableLabel = new System.Windows.Forms.Label();
			this._valueLabel = new System.Windows.Forms.Label();
			this._variablePanel = new System.Windows.Forms.Panel();
			this._valueTextBox = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._variableLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._valueLabel, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._variablePanel, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._valueTextBox, 1, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _variableLabel
			// 
			resources.ApplyResources(this._variableLabel, "_variableLabel");
			this._variableLabel.Name = "_variableLabel";
			// 
			// _valueLabel
			// 
			resources.ApplyResources(this._valueLabel, "_valueLabel");
			this._valueLabel.Name = "_valueLabel";
			// 
			// _variablePanel
			// 
			resources.ApplyResources(this._variablePanel, "_variablePanel");
			this._variablePanel.Name = "_variablePanel";
			// 
			// _valueTextBox
			// 
			resources.ApplyResources(this._valueTextBox, "_valueTextBox");
			this._valueTextBox.Name = "_valueTextBox";
			this._valueTextBox.Validating += this.OnValidating_SaveAndValidate;
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// WriteVariablePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "WriteVariablePage";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void InitializeVariableEditor()
		{
			// apply style of containing panel
			_variableEditor.Font = _variablePanel.Font;
			_variableEditor.ForeColor = _variablePanel.ForeColor;
			_variableEditor.BackColor = _variablePanel.BackColor;
			_variableEditor.Control.TabIndex = _variablePanel.TabIndex;
			_variableEditor.Control.Dock = DockStyle.Fill;

			// configure panel appearance to look like single line code editor
			_variablePanel.Padding = new Padding(0, 2, 2, 2);
			// The window background and single border make the panel resemble a text box, with the
			// editor docked to fill it inside the padding.
			_variablePanel.BackColor = SystemColors.Window;
			_variablePanel.BorderStyle = BorderStyle.FixedSingle;
			_variablePanel.Anchor = (AnchorStyles.Left | AnchorStyles.Right);
			_variablePanel.Controls.Add(_variableEditor.Control);

			// help for variable editor
			_variableEditor.InputAssistantCategories = EditorHelpers.VariableInputAssistantCategories;
			_variableEditor.SetIntelliSenseItemsCallback(EditorHelpers.FullPathVariableEditorIntelliSenseItemsCallback);

			// Only editors that implement this interface expose AcceptsTab. Turning it off lets
			// Tab move focus out of the editor.
			if (_variableEditor is ISingleLineIECTextEditor6 slTextEditor)
			{
				slTextEditor.AcceptsTab = false;
			}
		}
		#endregion [rgn]

		#region ITestCaseConfiguratorPage Members

		public string PageName => null;

		public Control Control => this;

		public void Save()
		{
			_dataAccess.UpdateString("WriteVariable", _variableEditor.Text);
			_dataAccess.UpdateString("WriteValue", _valueTextBox.Text);
		}

		public void Reload()
		{
			_variableEditor.Text = _dataAccess.ReadString("WriteVariable", string.Empty);
			_valueTextBox.Text = _dataAccess.ReadString("WriteValue", string.Empty);

			// If the action has no configuration yet, the empty defaults just loaded are written
			// back, so the action holds both keys.
			if (_action.Configuration.Count == 0)
			{
				// save default values back to config when configuration is initially empty
				Save();
			}

			// Runs only to refresh the error icons; the result is discarded.
			Validate(out _, out _);
		}

		public bool CanSave => true;

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			Save();

			// Saving first means Validate checks the values now in the controls.
			return Validate(out stMessage, out failedControl);
		}

		public bool CanExecuteStandardCommand(Guid commandGuid) => false;

		public void ExecuteStandardCommand(Guid commandGuid) =>
			throw new InvalidOperationException(Strings.Error_NotSupported);

		#endregion ITestCaseConfiguratorPage Members

		#region [rgn] Event Handlers (1)

		/// <summary>
		/// The event is never cancelled, so focus can leave a field even when its content is
		/// invalid; the error icon marks the problem instead.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			// ignore return state
			SaveAndValidate(out _, out _);
		}

		#endregion [rgn]

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region [rgn] Fields (4)

		readonly ISingleLineIECTextEditor _variableEditor;
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		private System.ComponentModel.IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private Label _variableLabel;
		private Label _valueLabel;
		private Panel _variablePanel;
		private TextBox _valueTextBox;
		private ErrorProvider _errorProvider;
		private ToolTip _toolTip;

		#endregion [rgn]
	}
}
