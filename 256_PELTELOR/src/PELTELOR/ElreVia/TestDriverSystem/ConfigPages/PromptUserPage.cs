using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
	/// <summary>
	/// Configuration page for prompt user test actions.
	/// </summary>
	[
	 PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(@"elrevia_test_manager.chm::/_tm_test_action_system_promptuser.htm")
	]
	public class PromptUserPage : UserControl, ITestCaseConfiguratorPage2
	{
		/// <summary>
		/// The test action for which this instance was created.
		/// </summary>
		readonly ITestAction _action;
		/// <summary>
		/// The test data access for <see cref="_action"/>
		/// </summary>
		readonly ITestDataAccess _dataAccess;

		#region Initialization

		/// <summary>
		/// Default constructur required by VS designer.
		/// </summary>
		public PromptUserPage()
		{
			// The designer needs this constructor. The runtime constructor chains to it, so the
			// controls exist before any field below is set.
			InitializeComponent();
		}

		/// <summary>
		/// Creates a new instance of <see cref="PromptUserPage"/>.
		/// </summary>
		/// <param name="action">The test action for which a new instance shall be created</param>
		public PromptUserPage(ITestAction action)
			: this()
		{
			_action = action;
			_dataAccess = Helpers.CreateTestDataAccess(action);

			// Negative padding draws the error icon over the text box's right edge instead of
			// beside it.
			_errorProvider.SetIconPadding(_messageTextBox, -20);
		}

		#endregion

		#region ITestCaseConfiguratorPage members

		/// <summary>
		/// The name of the tab page to show this page in.
		/// </summary>
		public string PageName
		{
			get { return null; }
		}

		/// <summary>
		/// This instance is the content of the tab page. In this case it's 'this'.
		/// </summary>
		public Control Control
		{
			get { return this; }
		}

		public void Reload()
		{
			_messageTextBox.Text = _dataAccess.ReadString("PromptMessage", string.Empty);

			// A new action with no stored keys gets the current (empty) message written, so
			// validation checks stored data that matches the page.
			if (_action.Configuration.Count == 0)
				this.Save();

			string stMessage;
			Control failedControl;
			// Only refreshes the error icon on load. The result and message are not used.
			this.Validate(out stMessage, out failedControl);
		}

		#region Validation

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// Validation runs against the action's stored configuration, not the text box, so the
			// text must be saved first.
			Save();
			return this.Validate(out stMessage, out failedControl);
		}

		#endregion

		#region Commands
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			// Callers must check CanExecuteStandardCommand first. It always returns false, so this
			// always throws.
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}
		#endregion

		#endregion

		#region ITestActionConfigurationPage members

		public void Save()
		{
			_dataAccess.UpdateString("PromptMessage", _messageTextBox.Text);
		}

		#region Validation

		public bool CanSave
		{
			get { return true; }
		}

		/// <summary>
		/// Validates the configuration on current page and sets the error provider accordingly.
		/// </summary>
		/// <param name="stMessage">Returns the first error message reported by <see cref="TestActionBase.ValidateConfiguration"/> for this page.</param>
		/// <param name="failedControl">Returns the first control that validation failed for.</param>
		/// <returns>true is no erroneous control could be found.</returns>
		private bool Validate(out string stMessage, out Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			// Clear the old error first so a corrected message loses its icon.
			_errorProvider.SetError(_messageTextBox, "");
			ICollection<IMessage> messages;
			IValidateableObject validateable = _action as IValidateableObject;
			if (validateable != null)
			{
				validateable.Validate();
				messages = validateable.ValidationMessages;
			}
			else
				messages = TestRunner.Instance.ValidateConfiguration(_action);

			if (messages == null || messages.Count == 0)
				return true;

			foreach (IMessage message in messages)
			{
				IConfigurationMessage configMessage = message as IConfigurationMessage;
				// Only messages named "PromptMessage" belong to this page. Others are skipped, so
				// the result can be true while the action still has errors.
				if (configMessage != null && configMessage.Name == "PromptMessage")
				{
					// The first matching message goes to stMessage. The icon shows the last one,
					// because each SetError overwrites the previous one.
					if (failedControl == null)
					{
						stMessage = configMessage.Text;
						failedControl = _messageTextBox;
					}

					_errorProvider.SetError(_messageTextBox, configMessage.Text);
				}
			}

			return failedControl == null;
		}

		private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			String message;
			Control failedControl;
			// The result is ignored and e.Cancel is never set, so focus can always leave the
			// control.
			this.SaveAndValidate(out message, out failedControl);
		}

		#endregion
		#endregion

		#region Component Designer generated code

		private IContainer components;
		private ErrorProvider _errorProvider;
		private TableLayoutPanel _tableLayoutPanel;
		private Label _messageLabel;
		private TextBox _messageTextBox;
		private ToolTip _toolTip;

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
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PromptUserPage));
			this._errorProvider = new ErrorProvider(this.components);
			this._toolTip = new ToolTip(this.components);
			this._tableLayoutPanel = new TableLayoutPanel();
			this._messageLabel = new Label();
			this._messageTextBox = new TextBox();
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this._tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._messageLabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._messageTextBox, 0, 1);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _messageLabel
			// 
			resources.ApplyResources(this._messageLabel, "_messageLabel");
			this._messageLabel.Name = "_messageLabel";
			// 
			// _messageTextBox
			// 
			resources.ApplyResources(this._messageTextBox, "_messageTextBox");
			this._messageTextBox.Name = "_messageTextBox";
			this._messageTextBox.Validating += new CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// PromptUserPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "PromptUserPage";
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
