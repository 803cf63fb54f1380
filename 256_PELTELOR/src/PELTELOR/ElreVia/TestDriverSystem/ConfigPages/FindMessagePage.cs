/*
 * A configuration page for a "find message" test action. It lets the user edit the message text,
 * key, severity, categories and whether the message must exist or must not exist. Values go to and
 * from the action's configuration through a data-access object made from the action. Reload fills
 * the controls from the configuration, and SaveAndValidate writes them back before running
 * validation. Validation results are mapped onto per-control error icons, and only the first
 * matching failure is reported to the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{

	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_system_findmessage.htm")]
	public class FindMessagePage : System.Windows.Forms.UserControl, ITestCaseConfiguratorPage2
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ErrorProvider _errorProvider;

		/// <summary>
		/// The test action whose configuration is edited; Reload checks its Configuration count,
		/// and Validate runs it through a validator.
		/// </summary>
		private readonly ITestAction _action;
		/// <summary>
		/// Reads and writes the action's named configuration entries ("MsgText", "MsgKey",
		/// "Severity", "Category", "CheckFor").
		/// </summary>
		private readonly ITestDataAccess _dataAccess;
        private System.Windows.Forms.FlowLayoutPanel _checkForFlowLayoutPanel;
		private System.Windows.Forms.RadioButton _checkForExistantRadioButton;
		private System.Windows.Forms.RadioButton _checkForNotExistantRadioButton;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _messageLabel;
        private System.Windows.Forms.Label _keyLabel;
        private System.Windows.Forms.Label _severityLabel;
        private System.Windows.Forms.Label _categoriesLabel;
        private System.Windows.Forms.TextBox _messageTextBox;
        private System.Windows.Forms.TextBox _keyTextBox;
        private System.Windows.Forms.ComboBox _severityComboBox;
        private System.Windows.Forms.TextBox _categoriesTextBox;
        private System.Windows.Forms.Button _categoriesButton;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.Label _checkForLabel;

		public FindMessagePage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Sets up the action, the data access, the severity choices and the error-icon padding.
		/// The parameterless constructor only builds the designer controls and leaves _dataAccess
		/// null, so Reload and Save need this constructor.
		/// </summary>
		public FindMessagePage(ITestAction action) : this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);

			_severityComboBox.Items.AddRange(MsgSeverity.AVAILABLE_SEVERITIES);

            // Negative padding places each error icon over the right edge of its control instead
            // of beside it. The combo box gets a larger offset, presumably to clear its drop-down
            // button.
            _errorProvider.SetIconPadding(_messageTextBox, -20);
            _errorProvider.SetIconPadding(_keyTextBox, -20);
            _errorProvider.SetIconPadding(_severityComboBox, -30);
            _errorProvider.SetIconPadding(_categoriesTextBox, -20);
            _errorProvider.SetIconPadding(_checkForFlowLayoutPanel, -20);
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

		/// <summary>
		/// Fills the controls from stored values, defaulting to empty text and to "must exist" when
		/// "CheckFor" is absent.
		/// </summary>
		public void Reload()
		{
            _messageTextBox.Text = _dataAccess.ReadString("MsgText", String.Empty);
            _keyTextBox.Text = _dataAccess.ReadString("MsgKey", String.Empty);
            string configuredSeverity = _dataAccess.ReadString("Severity", String.Empty);
            if (!string.IsNullOrEmpty(configuredSeverity))
            {
                // A stored severity that maps to a known MsgSeverity is selected as an item. Any
                // other string is shown as free text, so Save writes it back unchanged rather than
                // dropping it.
                MsgSeverity severity = MsgSeverity.GetSeverityByConfiguration(configuredSeverity);
                if (severity != null)
                {
                    _severityComboBox.SelectedItem = severity;
                }
                else
                {
                    _severityComboBox.Text = configuredSeverity;
                }
            }
            _categoriesTextBox.Text = _dataAccess.ReadString("Category", String.Empty);
			if (_dataAccess.ReadBool("CheckFor", true))
			{
				_checkForExistantRadioButton.Checked = true;
			}
			else
			{
				_checkForNotExistantRadioButton.Checked = true;
			}

			// An empty configuration means nothing was stored yet. Saving here persists the
			// defaults just shown, so later reads find real entries.
			if (_action.Configuration.Count == 0)
			{ // write default values back to configuration, so we can be sure that Test always works with existing values
				Save();
			}

			string stMessage;
            Control failedControl;
			// The result is discarded; the call only refreshes the error icons so problems are
			// visible as soon as the page loads.
			Validate(out stMessage, out failedControl);
		}

		/// <summary>
		/// Save runs first so the validator sees the values currently in the controls, not the
		/// previously stored ones.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			Save();

			return Validate(out stMessage, out failedControl);
        }
        #endregion

        #region Implementation if ICommandTarget
        /// <summary>
        /// This page handles no standard commands, so ExecuteStandardCommand should never be
        /// reached.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(PELTELOR.ElreVia.TestDriverSystem.Strings.Error_NotSupported);
        }
        #endregion

        #region Control events
        private void _categoriesButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The selection dialog's list holds a leading "all" entry followed by each
                // category's display text, in the order Utilities returns them.
                List<string> categories = new List<string>();
                List<IMessageCategory> allCategories = new List<IMessageCategory>();

                allCategories.AddRange(Utilities.GetCategories());

                DialogSelectComponent selectionDialog = new DialogSelectComponent();
                categories.Add(PELTELOR.ElreVia.TestDriverSystem.Strings.SelectCategory_All);
                foreach (IMessageCategory category in allCategories)
                {
                    categories.Add(category.Text);
                }
                selectionDialog.FillList(categories);

                if (selectionDialog.ShowDialog(PELTELOR.ElreVia.Core.SystemInstances.FrameForm) == DialogResult.OK)
                {
                    // Setting Text in code does not raise the text box's Validating event, so the
                    // new selection is saved and validated explicitly.
                    _categoriesTextBox.Text = selectionDialog.Selection;
                    OnValidating_SaveAndValidate(this, new CancelEventArgs());
                }
            }
            catch (Exception ex)
            {
                // Any failure while collecting categories or showing the dialog is reported
                // through the message service and leaves the text box unchanged.
                PELTELOR.ElreVia.Core.SystemInstances.MessageService.Error(ex.Message, "TestManagerFailedToCollectMessageCategories");
            }
        }
        #endregion

		public void Save()
		{
            _dataAccess.UpdateString("MsgText", _messageTextBox.Text);
            _dataAccess.UpdateString("MsgKey", _keyTextBox.Text);
            // A selected MsgSeverity is stored by its Configuration string, the same form Reload
            // maps back with GetSeverityByConfiguration. Typed text is stored as is.
            if (_severityComboBox.SelectedItem is MsgSeverity)
            {
                _dataAccess.UpdateString("Severity", ((MsgSeverity)_severityComboBox.SelectedItem).Configuration);
            }
            else
            {
                _dataAccess.UpdateString("Severity", _severityComboBox.Text);
            }
            _dataAccess.UpdateString("Category", _categoriesTextBox.Text);
			_dataAccess.UpdateBool("CheckFor", _checkForExistantRadioButton.Checked);
		}

		public bool CanSave
		{
			get { return true; }
		}


		/// <summary>
		/// Clears all five error icons, then asks the action's own validator, or TestRunner when
		/// the action has none, for messages. Each IConfigurationMessage whose Name matches a field
		/// sets that field's icon. Only the first match fills stMessage and failedControl. For
		/// example, with messages for "MsgKey" then "MsgText", both boxes show icons, and the key
		/// box's text is returned. Messages of other types or with unknown names are ignored, so
		/// the result is true when none match even if the list is not empty.
		/// </summary>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

            _errorProvider.SetError(_messageTextBox, "");
			_errorProvider.SetError(_keyTextBox, "");
			_errorProvider.SetError(_severityComboBox, "");
			_errorProvider.SetError(_categoriesTextBox, "");
			_errorProvider.SetError(_checkForFlowLayoutPanel, "");

			ICollection<IMessage> msgList = null;
			// execute global validator
			IValidateableObject v = _action as IValidateableObject;
			if (v != null)
			{ // call object specific validation method
				v.Validate();
				msgList = v.ValidationMessages;
			}
			else
			{ // execute generic validation
				msgList = TestRunner.Instance.ValidateConfiguration(_action);
			}

			if (msgList == null || msgList.Count == 0)
				return true;

			foreach (IMessage msg in msgList)
			{
				IConfigurationMessage cfgMsg = msg as IConfigurationMessage;
				if (cfgMsg != null)
				{
					switch(cfgMsg.Name)
					{
                        case "MsgText":
						{
							if (failedControl == null)
							{
								stMessage = cfgMsg.Text;
								failedControl = _messageTextBox;
                            }

                            _errorProvider.SetError(_messageTextBox, cfgMsg.Text);
							break;
						}
                        case "MsgKey":
                            {
                                if (failedControl == null)
                                {
                                    stMessage = cfgMsg.Text;
                                    failedControl = _keyTextBox;
                                }

                                _errorProvider.SetError(_keyTextBox, cfgMsg.Text);
                                break;
                            }
                        case "Severity":
						{
							if (failedControl == null)
							{
								stMessage = cfgMsg.Text;
								failedControl = _severityComboBox;
                            }

                            _errorProvider.SetError(_severityComboBox, cfgMsg.Text);
							break;
						}
                        case "Category":
						{
							if (failedControl == null)
							{
								stMessage = cfgMsg.Text;
								failedControl = _categoriesTextBox;
                            }

                            _errorProvider.SetError(_categoriesTextBox, cfgMsg.Text);
							break;
						}
		                case "CheckFor":
						{
							if (failedControl == null)
							{
								stMessage = cfgMsg.Text;
								failedControl = _checkForFlowLayoutPanel;
                            }

                            _errorProvider.SetError(_checkForFlowLayoutPanel, cfgMsg.Text);
							break;
						}
					}
				}
			}

			return (failedControl == null);
		}

		/// <summary>
		/// Shared Validating handler for the editable controls. It saves and validates on every
		/// focus change, but never sets e.Cancel, so focus may still leave a field that has an
		/// error.
		/// </summary>
		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
            Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

    #region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FindMessagePage));
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._checkForFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._checkForExistantRadioButton = new System.Windows.Forms.RadioButton();
            this._checkForNotExistantRadioButton = new System.Windows.Forms.RadioButton();
            this._messageLabel = new System.Windows.Forms.Label();
            this._keyLabel = new System.Windows.Forms.Label();
            this._severityLabel = new System.Windows.Forms.Label();
            this._categoriesLabel = new System.Windows.Forms.Label();
            this._messageTextBox = new System.Windows.Forms.TextBox();
            this._keyTextBox = new System.Windows.Forms.TextBox();
            this._severityComboBox = new System.Windows.Forms.ComboBox();
            this._categoriesTextBox = new System.Windows.Forms.TextBox();
            this._categoriesButton = new System.Windows.Forms.Button();
            this._checkForLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this._checkForFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._checkForFlowLayoutPanel, 1, 4);
            this._tableLayoutPanel.Controls.Add(this._messageLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._keyLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._severityLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._categoriesLabel, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._messageTextBox, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._keyTextBox, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._severityComboBox, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._categoriesTextBox, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._categoriesButton, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._checkForLabel, 0, 4);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _checkForFlowLayoutPanel
            // 
            resources.ApplyResources(this._checkForFlowLayoutPanel, "_checkForFlowLayoutPanel");
            this._tableLayoutPanel.SetColumnSpan(this._checkForFlowLayoutPanel, 2);
            this._checkForFlowLayoutPanel.Controls.Add(this._checkForExistantRadioButton);
            this._checkForFlowLayoutPanel.Controls.Add(this._checkForNotExistantRadioButton);
            this._checkForFlowLayoutPanel.Name = "_checkForFlowLayoutPanel";
            // 
            // _checkForExistantRadioButton
            // 
            resources.ApplyResources(this._checkForExistantRadioButton, "_checkForExistantRadioButton");
            this._checkForExistantRadioButton.Name = "_checkForExistantRadioButton";
            this._checkForExistantRadioButton.TabStop = true;
            this._checkForExistantRadioButton.UseVisualStyleBackColor = true;
            this._checkForExistantRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _checkForNotExistantRadioButton
            // 
            resources.ApplyResources(this._checkForNotExistantRadioButton, "_checkForNotExistantRadioButton");
            this._checkForNotExistantRadioButton.Name = "_checkForNotExistantRadioButton";
            this._checkForNotExistantRadioButton.TabStop = true;
            this._checkForNotExistantRadioButton.UseVisualStyleBackColor = true;
            this._checkForNotExistantRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _messageLabel
            // 
            resources.ApplyResources(this._messageLabel, "_messageLabel");
            this._messageLabel.Name = "_messageLabel";
            // 
            // _keyLabel
            // 
            resources.ApplyResources(this._keyLabel, "_keyLabel");
            this._keyLabel.Name = "_keyLabel";
            // 
            // _severityLabel
            // 
            resources.ApplyResources(this._severityLabel, "_severityLabel");
            this._severityLabel.Name = "_severityLabel";
            // 
            // _categoriesLabel
            // 
            resources.ApplyResources(this._categoriesLabel, "_categoriesLabel");
            this._categoriesLabel.Name = "_categoriesLabel";
            // 
            // _messageTextBox
            // 
            resources.ApplyResources(this._messageTextBox, "_messageTextBox");
            this._tableLayoutPanel.SetColumnSpan(this._messageTextBox, 2);
            this._messageTextBox.Name = "_messageTextBox";
            this._messageTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _keyTextBox
            // 
            resources.ApplyResources(this._keyTextBox, "_keyTextBox");
            this._tableLayoutPanel.SetColumnSpan(this._keyTextBox, 2);
            this._keyTextBox.Name = "_keyTextBox";
            this._keyTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _severityComboBox
            // 
            resources.ApplyResources(this._severityComboBox, "_severityComboBox");
            this._severityComboBox.FormattingEnabled = true;
            this._severityComboBox.Name = "_severityComboBox";
            this._severityComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _categoriesTextBox
            // 
            resources.ApplyResources(this._categoriesTextBox, "_categoriesTextBox");
            this._categoriesTextBox.Name = "_categoriesTextBox";
            this._categoriesTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _categoriesButton
            // 
            resources.ApplyResources(this._categoriesButton, "_categoriesButton");
            this._categoriesButton.Name = "_categoriesButton";
            this._categoriesButton.UseVisualStyleBackColor = true;
            this._categoriesButton.Click += new System.EventHandler(this._categoriesButton_Click);
            // 
            // _checkForLabel
            // 
            resources.ApplyResources(this._checkForLabel, "_checkForLabel");
            this._checkForLabel.Name = "_checkForLabel";
            // 
            // FindMessagePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "FindMessagePage";
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._checkForFlowLayoutPanel.ResumeLayout(false);
            this._checkForFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    #endregion
	}
}
