/*
 * Options page that edits the store login, password with confirmation, store location and rating
 * reminder flag. It loads these from OptionsHelper on load and writes them back in Save. Any edit
 * sets a touched flag, and Save writes all four settings only when that flag is set, after
 * checking that both password fields match. The link opens the store view and starts a login
 * attempt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Store
{
	#region OptionControl

	public class OptionControl : UserControl
	{
		private static readonly Guid GUID_STOREVIEW = new Guid("{AAECD93A-58FE-42E2-A645-87334610EA34}");

		bool _bTouched = false;

		private IContainer components;
		private Label _loginLabel;
		private Label _passwordLabel;
		private TextBox _loginTextbox;
		private TextBox _passwordTextbox;
		private GroupBox _groupBox;
		private Label _infoLabel;
		private LinkLabel _storeLoginLink;
		private Label _confirmPasswordLabel;
		private TextBox _confirmPasswordTextfield;
		private CheckBox _suppressRatingReminderCheckbox;
		private Label _storeLocationLabel;
		private ComboBox _storeLocationComboBox;
		
		public OptionControl()
		{
			InitializeComponent();
			// Items must exist before OnLoad sets SelectedIndex. Their order must follow the
			// StoreLocation values, since OnLoad and Save convert between index and enum by plain
			// casts.
			AddComboBoxItems();
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			_loginTextbox.Text = OptionsHelper.StoreLoginname;
			_passwordTextbox.Text = OptionsHelper.StorePassword;
			_confirmPasswordTextfield.Text = OptionsHelper.StorePassword;
			_storeLocationComboBox.SelectedIndex = (int)OptionsHelper.StoreLocation;
			_suppressRatingReminderCheckbox.Checked = OptionsHelper.SuppressRatingReminder;

			// Filling the fields above fires the change handlers, so the flag is reset here to
			// count only user edits.
			_bTouched = false;
		}

		/// <summary>
		/// Returns false with a message when the two password fields differ, even if nothing was
		/// touched. Otherwise it returns true, and it writes the settings only after an edit.
		/// </summary>
		internal bool Save(ref string stMessage)
		{
			if (_passwordTextbox.Text != _confirmPasswordTextfield.Text)
			{
				stMessage = Strings.ConfirmedPasswordMessage;
				return false;
			}

			if (_bTouched)
			{	
				OptionsHelper.StoreLoginname = _loginTextbox.Text;
				OptionsHelper.StorePassword = _passwordTextbox.Text;
				OptionsHelper.StoreLocation = (StoreLocation)_storeLocationComboBox.SelectedIndex;
				OptionsHelper.SuppressRatingReminder = _suppressRatingReminderCheckbox.Checked;
			}

			return true;
		}

		private void AddComboBoxItems()
		{
			_storeLocationComboBox.Items.Clear();
			_storeLocationComboBox.Items.Add("International");
			_storeLocationComboBox.Items.Add("North America");
		}

		#region EventHandler

		void LoginTextboxTextChanged(object sender, EventArgs e)
		{
			_bTouched = true;
		}

		void PasswordTextboxTextChanged(object sender, EventArgs e)
		{
			_bTouched = true;
		}

		void ConfirmPasswordTextfieldChanged(object sender, EventArgs e)
		{
			_bTouched = true;
		}

		void StoreLoginLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// The view opened by this GUID is cast to StoreView before its login is started.
			StoreView view = (StoreView)APEnvironment.Engine.Frame.OpenView(GUID_STOREVIEW, null);
			view.DoTryLogin();
		}

		void SuppressRatingReminderCheckboxCheckedChanged(object sender, EventArgs e)
		{
			_bTouched = true;
		}

		private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
			_bTouched = true;
		}

		#endregion

		#region Designer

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
			ComponentResourceManager resources = new ComponentResourceManager(typeof(OptionControl));
			_loginLabel = new Label();
			_passwordLabel = new Label();
			_loginTextbox = new TextBox();
			_passwordTextbox = new TextBox();
			_groupBox = new GroupBox();
			_suppressRatingReminderCheckbox = new CheckBox();
			_confirmPasswordLabel = new Label();
			_storeLoginLink = new LinkLabel();
			_confirmPasswordTextfield = new TextBox();
			_infoLabel = new Label();
			_storeLocationComboBox = new ComboBox();
			_storeLocationLabel = new Label();
			_groupBox.SuspendLayout();
			SuspendLayout();
			//
			// _loginLabel
			//
			resources.ApplyResources(_loginLabel, "_loginLabel");
			_loginLabel.Name = "_loginLabel";
			//
			// _passwordLabel
			//
			resources.ApplyResources(_passwordLabel, "_passwordLabel");
			_passwordLabel.Name = "_passwordLabel";
			//
			// _loginTextbox
			//
			resources.ApplyResources(_loginTextbox, "_loginTextbox");
			_loginTextbox.Name = "_loginTextbox";
			_loginTextbox.TextChanged += new EventHandler(LoginTextboxTextChanged);
			//
			// _passwordTextbox
			//
			resources.ApplyResources(_passwordTextbox, "_passwordTextbox");
			_passwordTextbox.Name = "_passwordTextbox";
			_passwordTextbox.TextChanged += new EventHandler(PasswordTextboxTextChanged);
			//
			// _groupBox
			//
			_groupBox.Controls.Add(_storeLocationLabel);
			_groupBox.Controls.Add(_storeLocationComboBox);
			_groupBox.Controls.Add(_suppressRatingReminderCheckbox);
			_groupBox.Controls.Add(_confirmPasswordLabel);
			_groupBox.Controls.Add(_storeLoginLink);
			_groupBox.Controls.Add(_confirmPasswordTextfield);
			_groupBox.Controls.Add(_infoLabel);
			_groupBox.Controls.Add(_loginLabel);
			_groupBox.Controls.Add(_passwordLabel);
			_groupBox.Controls.Add(_passwordTextbox);
			_groupBox.Controls.Add(_loginTextbox);
			resources.ApplyResources(_groupBox, "_groupBox");
			_groupBox.Name = "_groupBox";
			_groupBox.TabStop = false;
			//
			// _suppressRatingReminderCheckbox
			//
			resources.ApplyResources(_suppressRatingReminderCheckbox, "_suppressRatingReminderCheckbox");
			_suppressRatingReminderCheckbox.Name = "_suppressRatingReminderCheckbox";
			_suppressRatingReminderCheckbox.UseVisualStyleBackColor = true;
			_suppressRatingReminderCheckbox.CheckedChanged += new EventHandler(SuppressRatingReminderCheckboxCheckedChanged);
			//
			// _confirmPasswordLabel
			//
			resources.ApplyResources(_confirmPasswordLabel, "_confirmPasswordLabel");
			_confirmPasswordLabel.Name = "_confirmPasswordLabel";
			//
			// _storeLoginLink
			//
			resources.ApplyResources(_storeLoginLink, "_storeLoginLink");
			_storeLoginLink.Name = "_storeLoginLink";
			_storeLoginLink.TabStop = true;
			_storeLoginLink.LinkClicked += new LinkLabelLinkClickedEventHandler(StoreLoginLinkClicked);
			//
			// _confirmPasswordTextfield
			//
			resources.ApplyResources(_confirmPasswordTextfield, "_confirmPasswordTextfield");
			_confirmPasswordTextfield.Name = "_confirmPasswordTextfield";
			_confirmPasswordTextfield.TextChanged += new EventHandler(ConfirmPasswordTextfieldChanged);
			//
			// _infoLabel
			//
			resources.ApplyResources(_infoLabel, "_infoLabel");
			_infoLabel.Name = "_infoLabel";
			//
			// _storeLocationComboBox
			//
			_storeLocationComboBox.FormattingEnabled = true;
			resources.ApplyResources(_storeLocationComboBox, "_storeLocationComboBox");
			_storeLocationComboBox.Name = "_storeLocationComboBox";
			_storeLocationComboBox.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
			//
			// _storeLocationLabel
			//
			resources.ApplyResources(_storeLocationLabel, "_storeLocationLabel");
			_storeLocationLabel.Name = "_storeLocationLabel";
			//
			// OptionControl
			//
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_groupBox);
			Name = "OptionControl";
			_groupBox.ResumeLayout(false);
			_groupBox.PerformLayout();
			ResumeLayout(false);
		}

		#endregion

	}
	#endregion
}
