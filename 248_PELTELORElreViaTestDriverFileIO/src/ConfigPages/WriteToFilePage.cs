/*
 * Holds the settings page for a write-to-file test action, moving five configuration keys between
 * the stored configuration and the controls. Reload reads each key into its control and then
 * validates to show error icons. Every edited control's Validating event, and the browse button,
 * call SaveAndValidate. That method writes all controls back through the data access and then
 * validates the action. Validation messages are matched to controls by key name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;

using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.TestDriverFileIO.ConfigPages
{
	[AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_test_action_fileio_writetofile.htm")]
	public partial class WriteToFilePage : UserControl, ITestCaseConfiguratorPage2
	{
		/// <summary>
		/// Set only by the action constructor; the parameterless constructor leaves both fields
		/// null, so Reload, Save and validation need an instance built with an action.
		/// </summary>
		private readonly ITestAction _action;
		private readonly ITestDataAccess _dataAccess;
		
		
		#region Constructor
		/// <summary>
		/// Only builds the designer controls, with no action or data access attached.
		/// </summary>
		public WriteToFilePage()
		{
			InitializeComponent();
		}
		
		public WriteToFilePage(ITestAction action)
			: this()
		{
			_action = action;
			
			// Every read and write of the configuration keys in this page goes through this
			// object.
			_dataAccess = Helpers.CreateTestDataAccess(_action);
			
			// init comboboxes
			_encodingComboBox.Items.AddRange(TestActionBase.ENCODINGS);
			_lineBreakComboBox.Items.AddRange(TestActionBase.LINEBREAKS);

			// syntax highlighting in synedit
			SyntaxStyle style = new SyntaxStyle(_textSynEdControl.Properties, Color.Blue, _textSynEdControl.Properties.SyntaxStyles[0].BackgroundColor, FontStyle.Italic);
			// Replaces style slot 1 with blue italic text, keeping slot 0's background so
			// highlighted tokens do not change the editor's background colour.
			_textSynEdControl.Properties.SyntaxStyles[1] = style;
			_textSynEdControl.Buffer.TokenMarker = new TokenMarker();

			// error provider
			_errorProvider.SetIconPadding(_fileTextBox, -20);
			_errorProvider.SetIconPadding(_ifFileExistsFlowLayoutPanel, -20);
			_errorProvider.SetIconPadding(_encodingComboBox, -30);
			_errorProvider.SetIconPadding(_lineBreakComboBox, -30);
			_errorProvider.SetIconPadding(_textSynEdControl, -20);
		}
		#endregion
		
		
		#region ITestCaseConfiguratorPage Members
		
		/// <summary>
		/// Gets the name of the page that is displayed in the view header.
		/// </summary>
		public string PageName
		{
			get { return null; }
		}
		
		/// <summary>
		/// Gets the control that will be displayed as the content of the page.
		/// </summary>
		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}
		
		/// <summary>
		/// Loads the data from the <see cref="ITestCase"/> into the content control.
		/// </summary>
		public void Reload()
		{
			_fileTextBox.Text = _dataAccess.ReadString("FilePath", String.Empty);
			
			// A missing or unrecognised value falls through to Append, so one of the two radio
			// buttons is always checked after loading.
			string writeMode = _dataAccess.ReadString("WriteMode", "Append");
			switch (writeMode) {
				case "Create":
					_ifFileExistsOverwriteRadioButton.Checked = true;
					break;
				case "Append":
				default:
					_ifFileExistsAppendRadioButton.Checked = true;
					break;
			}
			
			_encodingComboBox.SelectedItem = _dataAccess.ReadString("Encoding", "Default");
			
			// The line-break box is not a drop-down list, so its Text is set directly and may hold
			// a value outside the predefined list; the default is the escaped text \r\n, not
			// actual control characters.
			_lineBreakComboBox.Text = _dataAccess.ReadString("LineBreak", "\\r\\n");
			_textSynEdControl.Text = _dataAccess.ReadString("Text", string.Empty);
			
			// With an empty configuration, the defaults just placed in the controls are written
			// out, so the stored keys exist before validation.
			if (_action.Configuration.Count == 0) {
				Save();
			}
			string stMessage;
			
			Control failedControl;
			// Run only to refresh the error icons; the result and out values are discarded.
			Validate(out stMessage, out failedControl);
		}
		
		/// <summary>
		/// Saving happens before validating, so the messages describe the values that were just
		/// written.
		/// </summary>
		public bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			
			Save();
			return Validate(out stMessage, out failedControl);
		}

		
		/// <summary>
		/// Indicates whether this page can handle the specfied command.
		/// </summary>
		/// <param name="commandGuid"></param>
		/// <returns><c>true</c> if the command is supported by the page; otherwise <c>false</c>.</returns>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}
		
		/// <summary>
		/// Executes the specified command.
		/// </summary>
		/// <param name="commandGuid"></param>
		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new InvalidOperationException(Strings.Error_NotSupported);
		}
		#endregion
		
		
		#region openfile dialog
		void _fileButton_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			if (!String.IsNullOrEmpty(_fileTextBox.Text)) {
				dialog.FileName = _fileTextBox.Text;
			}

			// Assigning Text in code does not raise Validating, so save and validation are
			// triggered explicitly after a file is picked.
			if (dialog.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK) {
				_fileTextBox.Text = dialog.FileName;
				OnValidating_SaveAndValidate(this, new CancelEventArgs());
			}
		}
		#endregion
		
		#region save
		public void Save()
		{
			_dataAccess.UpdateString("FilePath", this._fileTextBox.Text);

			if (_ifFileExistsAppendRadioButton.Checked) {
				_dataAccess.UpdateString("WriteMode", "Append");
			} else {
				// Overwrite is stored as "Create", the same string Reload maps back to the
				// overwrite button.
				_dataAccess.UpdateString("WriteMode", "Create");
			}
			
			// If nothing is selected, the cast yields null and null is stored.
			_dataAccess.UpdateString("Encoding", _encodingComboBox.SelectedItem as string);
			_dataAccess.UpdateString("LineBreak", _lineBreakComboBox.Text);
			_dataAccess.UpdateString("Text", _textSynEdControl.Text);
			
		}
		
		/// <summary>
		/// Returns whether the page can save its state. (as opposed to read-only)
		/// </summary>
		public bool CanSave
		{
			get {
				return true;
			}
		}
		#endregion
		
		#region Validate
		
		bool Validate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			stMessage = null;
			failedControl = null;

			// clear error provider
			_errorProvider.SetError(_fileTextBox, "");
			_errorProvider.SetError(_ifFileExistsFlowLayoutPanel, "");
			_errorProvider.SetError(_encodingComboBox, "");
			_errorProvider.SetError(_lineBreakComboBox, "");
			_errorProvider.SetError(_textSynEdControl, "");

			// Validate 
			ICollection<IMessage> validationMessages;
			// Uses the action's own validation when it offers one; otherwise falls back to the
			// static configuration check.
			IValidateableObject validateable = _action as IValidateableObject;
			if (validateable != null) {
				validateable.Validate();
				validationMessages = validateable.ValidationMessages;
			} else {
				validationMessages = TestActionWriteToFile.ValidateConfiguration(_action);
			}
			
			if (validationMessages == null || validationMessages.Count == 0) {
				return true;
			}

			// Display messages
			foreach (IMessage m in validationMessages) {
				IConfigurationMessage cm = m as IConfigurationMessage;
				if (cm != null) {
					// Each message sets the icon on its control, but only the first one sets the
					// out values. For example, with an Encoding message followed by a FilePath
					// message, both controls show icons and the encoding combo is reported.
					// Messages of other types or with unknown names are ignored, so the method can
					// return true even when messages exist.
					switch (cm.Name) {
						case "FilePath":
							if (failedControl == null) {
								stMessage = cm.Text;
								failedControl = _fileTextBox;
							}
							_errorProvider.SetError(_fileTextBox, cm.Text);
							break;
						
						case "WriteMode":
							if (failedControl == null) {
								stMessage = cm.Text;
								failedControl = _ifFileExistsFlowLayoutPanel;
							}
							_errorProvider.SetError(_ifFileExistsFlowLayoutPanel, cm.Text);
							break;
						
						case "Encoding":
							if (failedControl == null) {
								stMessage = cm.Text;
								failedControl = _encodingComboBox;
							}
							_errorProvider.SetError(_encodingComboBox, cm.Text);
							break;
						
						case "LineBreak":
							if (failedControl == null) {
								stMessage = cm.Text;
								failedControl = _lineBreakComboBox;
							}
							_errorProvider.SetError(_lineBreakComboBox, cm.Text);
							break;
						
						case "Text":
							if (failedControl == null) {
								stMessage = cm.Text;
								failedControl = _textSynEdControl;
							}
							_errorProvider.SetError(_textSynEdControl, cm.Text);
							break;
					}
				}
			}
			return failedControl == null;
		}
		
		/// <summary>
		/// The result is discarded and e.Cancel is never set, so focus can leave a control that
		/// holds invalid input.
		/// </summary>
		void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
		{
			string stMessage;
			Control failedControl;
			SaveAndValidate(out stMessage, out failedControl);
		}
		#endregion
	}
}
