/*
 * Windows Forms pages that edit the configuration entries of a test action for library-manager
 * tests. AbstractConfigurator keeps the action and offers two kinds of helpers. Load helpers fetch
 * a configuration entry, creating it if it is missing, and copy its value into a control. Save
 * helpers check the trimmed input and write it back only when it is valid; otherwise they return a
 * message and the control that failed. The three derived pages combine these helpers with
 * LibraryControl and LibraryManagerControl, passing the page itself to their Reload and
 * SaveAndValidate methods.
 */
using System;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.TMLibman.Controls;
using PELTELOR.ElreVia.TMLibman.Testrunner;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;

namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	/// <summary>
	/// Base page implementing ITestCaseConfiguratorPage. Its own Reload and SaveAndValidate do
	/// nothing and succeed, so derived pages override them and chain the shared helpers below.
	/// </summary>
	class AbstractConfigurator : UserControl, ITestCaseConfiguratorPage
	{
		/// <summary>
		/// The test action whose Configuration every helper reads and writes. It stays null when
		/// the page is built through the parameterless designer constructor.
		/// </summary>
		protected readonly ITestAction _action;
		
		// this empty default constructor is for the WindowsFormsDesigner only
		public AbstractConfigurator()
		{
			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Chains to the parameterless constructor so the designer layout is built before the
		/// action is stored.
		/// </summary>
		public AbstractConfigurator(ITestAction action) : this ()
		{
			_action = action;
		}


		public string PageName
		{
			// PageName is not virtual, so every page shown here reports a null name.
			get { return null; }
		}

		public System.Windows.Forms.Control Control
		{
			get { return this; }
		}

		public virtual void Reload()
		{
		}

		/// <summary>
		/// Clears both outputs and always returns true, so a derived page that puts this call first
		/// in a chain of &amp;&amp; never stops there.
		/// </summary>
		public virtual bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			stMessage = null;
			failedControl = null;
			
			return true;
		}

		/// <summary>
		/// No standard commands are supported. ExecuteStandardCommand throws, so callers must first
		/// ask here, and the answer is always false.
		/// </summary>
		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new System.NotSupportedException();
		}
		
		/// <summary>
		/// Each Load helper goes through GetOrCreateConfigEntry. Loading a page therefore adds any
		/// missing key, and the Save helpers later assert that the key exists.
		/// </summary>
		protected internal void LoadCompany(System.Windows.Forms.TextBox tbCompany)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(LibmanTestDriver.CFG_COMPANY);

			tbCompany.Text = entry.Value;
		}
		
		protected internal void LoadLibraryName(System.Windows.Forms.TextBox tbLibraryName)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(LibmanTestDriver.CFG_LIBRARY_NAME);

			tbLibraryName.Text = entry.Value;
		}

		protected internal void LoadVersion(System.Windows.Forms.TextBox tbVersion)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(LibmanTestDriver.CFG_VERSION);

			tbVersion.Text = entry.Value;
		}
		
		protected internal void LoadDefaultResolution(System.Windows.Forms.TextBox tbResolution)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(LibmanTestDriver.CFG_DEFAULT_RESOLUTION);

			tbResolution.Text = entry.Value;
		}
		
		protected internal void LoadLibManPath(System.Windows.Forms.TextBox tbLibManPath)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(LibmanTestDriver.CFG_LIBMAN_PATH);

			tbLibManPath.Text = entry.Value;
		}

		protected internal void LoadRepositoryName(System.Windows.Forms.ComboBox cbRepositoryName)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(LibmanTestDriver.CFG_REPOSITORY_NAME);
			
			cbRepositoryName.Text = entry.Value;
		}
		
		/// <summary>
		/// Only the exact string "1" checks the box. Null, "0", "true" or any other text leaves it
		/// unchecked, which matches the "1"/"0" that SaveFlag writes.
		/// </summary>
		protected void LoadFlag(System.Windows.Forms.CheckBox cbCheckbox, string stConfigKey)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(stConfigKey);
			
			bool bChecked = ("1".Equals(entry.Value));
			
			cbCheckbox.Checked = bChecked;
		}
		
		protected void LoadString(System.Windows.Forms.TextBox tbTextbox, string stConfigKey)
		{
			ITestActionConfigurationEntry entry = GetOrCreateConfigEntry(stConfigKey);
			
			tbTextbox.Text = entry.Value;
		}
		
		/// <summary>
		/// Trims the combo text. An empty name is rejected unless bAllowEmptyInput is set, in which
		/// case an empty string is stored. For example, "  repo " is stored as "repo".
		/// </summary>
		protected internal bool SaveAndValidateRepositoryName(System.Windows.Forms.ComboBox cbRepositoryName, out string stMessage, out Control failedControl, bool bAllowEmptyInput)
		{
			bool bRetVal = true;
			stMessage = string.Empty;
			failedControl = null;
			
			string stRepositoryName = cbRepositoryName.Text.Trim();  
			if (string.IsNullOrEmpty(stRepositoryName) && !bAllowEmptyInput)
			{
				stMessage = Strings.NoRepositoryNameSpecifiedError;
				failedControl = cbRepositoryName;
				bRetVal = false;
			}
			else
			{
				ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_REPOSITORY_NAME];
				Debug.Assert(entry != null);
				entry.Value = stRepositoryName;
			}
			
			return bRetVal;
		}

		/// <summary>
		/// bPlaceHolder is meant to match the flag that SaveAndValidateLibraryName reports. A
		/// placeholder must leave the company empty and a normal library must fill it in. Only the
		/// two consistent combinations store a value: placeholder with "", or normal library with
		/// the trimmed text.
		/// </summary>
		protected internal bool SaveAndValidateCompany(System.Windows.Forms.TextBox tbCompany, out string stMessage,
		                                               out System.Windows.Forms.Control failedControl, bool bPlaceHolder)
		{
			bool retVal = true;
			stMessage = string.Empty;
			failedControl = null;

			string stCompany = tbCompany.Text.Trim();
			if (bPlaceHolder && !string.IsNullOrEmpty(stCompany))
			{
				stMessage = "Placeholder libraries should not specify a company.";
				failedControl = tbCompany;
				retVal = false;
			}
			else if (string.IsNullOrEmpty(stCompany) && !bPlaceHolder)
			{
				stMessage = Strings.NoCompanySpecifiedError;
				failedControl = tbCompany;
				retVal = false;
			}
			else
			{
				ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_COMPANY];
				Debug.Assert(entry != null);
				entry.Value = stCompany;
			}

			return retVal;
		}
		
		/// <summary>
		/// A leading '#' marks a placeholder library. The trimmed name is stored only if it is
		/// non-empty and has no '#' other than at index 0.
		/// </summary>
		protected internal bool SaveAndValidateLibraryName(System.Windows.Forms.TextBox tbLibraryName, out string stMessage, out System.Windows.Forms.Control failedControl, out bool bPlaceHolder)
		{
			stMessage = string.Empty;
			failedControl = null;

			string stLibraryName = tbLibraryName.Text.Trim();
			
			// check if placeholder functionality is requested
			bPlaceHolder = stLibraryName.StartsWith("#");
			
			// The placeholder flag is set before this check; for empty input StartsWith gives
			// false, so the flag is false on this failure path.
			if (string.IsNullOrEmpty(stLibraryName)) 
			{
				stMessage = Strings.NoLibraryNameSpecifiedError;
				failedControl = tbLibraryName;

				return false;
			}
			
			// LastIndexOf rejects any '#' after the first character. "#abc" passes as a
			// placeholder, "ab#c" fails at position 2, and "##a" fails at position 1.
			if (stLibraryName.LastIndexOf("#") > 0)
			{
				stMessage = string.Format("Library name '{0}' contains invalid '#' sign at position {1}", stLibraryName, stLibraryName.LastIndexOf("#"));
				failedControl = tbLibraryName;

				return false;
			}

			ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_LIBRARY_NAME];
			Debug.Assert(entry != null);
			entry.Value = stLibraryName;
			
			return true;
		}
		
		/// <summary>
		/// The trimmed path is required. Whitespace-only input counts as empty and is reported.
		/// </summary>
		protected internal bool SaveAndValidateLibManPath(System.Windows.Forms.TextBox tbLibManPath, 
		                                                  out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			bool retVal = true;
			stMessage = string.Empty;
			failedControl = null;

			string stLibManPath = tbLibManPath.Text.Trim();
			if (string.IsNullOrEmpty(stLibManPath))
			{
				stMessage = Strings.NoLibManPathSpecifiedError;
				failedControl = tbLibManPath;
				retVal = false;
			}
			else
			{
				ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_LIBMAN_PATH];
				Debug.Assert(entry != null);
				entry.Value = stLibManPath;
			}
			
			return retVal;
		}
		
		/// <summary>
		/// The version is checked in a fixed order. A placeholder must leave it empty and a normal
		/// library must fill it in. Text that contains both '{' and '}', in any order or position,
		/// is stored without further checking. Everything else goes to VersionValidator.
		/// </summary>
		protected internal bool SaveAndValidateVersion(System.Windows.Forms.TextBox tbVersion, out string stMessage, out System.Windows.Forms.Control failedControl, 
		                                   		bool bPlaceHolder)
		{
			bool retVal = true;
			stMessage = string.Empty;
			failedControl = null;

			string version = tbVersion.Text.Trim();
			if (bPlaceHolder && !string.IsNullOrEmpty(version))
			{
				stMessage = "Placeholder libraries should not specify a version.";
				failedControl = tbVersion;
				retVal = false;
			}
			else if (string.IsNullOrEmpty(version) && !bPlaceHolder)
			{
				stMessage = Strings.NoVersionSpecifiedError;
				failedControl = tbVersion;
				retVal = false;
			}
			else if ((version.Contains("{") && version.Contains("}")) || bPlaceHolder || (VersionValidator.Validate(version, true)))
			{
				ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_VERSION];
				Debug.Assert(entry != null);
				entry.Value = version;

				retVal = true;
			}
			else
			{
				// The message is formatted with the rejected version and the action's title.
				stMessage = string.Format(Strings.VersionFormatError, version, _action.Title);
				failedControl = tbVersion;
				retVal = false;
			}

			return retVal;
		}
		
		/// <summary>
		/// A default resolution is required for placeholders and forbidden otherwise. After the two
		/// guards below, a resolution is present exactly when bPlaceHolder is true, which is what
		/// the assert states.
		/// </summary>
		protected internal bool SaveAndValidateDefaultResolution(System.Windows.Forms.TextBox tbDefaultResolution, out string stMessage, out System.Windows.Forms.Control failedControl, bool bPlaceHolder)
		{
			bool retVal = true;
			stMessage = string.Empty;
			failedControl = null;

			string resolution = tbDefaultResolution.Text.Trim();

			if (bPlaceHolder && string.IsNullOrEmpty(resolution))
			{
				stMessage = "Placeholder libraries must specify a default resolution.";
				failedControl = tbDefaultResolution;
				return false;
			}
			if (!bPlaceHolder && !string.IsNullOrEmpty(resolution))
			{
				stMessage = "Only placeholder libraries can specify a default resolution.";
				failedControl = tbDefaultResolution;
				return false;
			}

			Debug.Assert(bPlaceHolder != string.IsNullOrEmpty(resolution));

			// A resolution starting with '{' is stored as is. Any other placeholder resolution
			// must parse as a display name whose version part is accepted by System.Version. The
			// exception text becomes the user message.
			if (bPlaceHolder && !resolution.StartsWith("{"))
			{
				try
				{
					string n;
					string c;
					string v;
					AbstractLibraryTestRunner.ParseDisplayName(resolution, out n, out c, out v);

					// A missing version part becomes "", and the Version constructor rejects an
					// empty string. So a display name without a version fails here.
					new Version(v ?? ""); // test syntax at least
				}
				catch (Exception ex)
				{
					stMessage = ex.Message;
					failedControl = tbDefaultResolution;
					return false;
				}
			}
			
			ITestActionConfigurationEntry entry = _action.Configuration[LibmanTestDriver.CFG_DEFAULT_RESOLUTION];
			Debug.Assert(entry != null);
			entry.Value = resolution;

			return retVal;
		}

		/// <summary>
		/// Writes "1" or "0", the only two values this page produces for LoadFlag to read back.
		/// </summary>
		protected void SaveFlag(System.Windows.Forms.CheckBox cbCheckbox, string stConfigKey)
		{
			ITestActionConfigurationEntry entry = _action.Configuration[stConfigKey];
			Debug.Assert(entry != null);
			
			if(cbCheckbox.Checked)
			{
				entry.Value = "1";
			}
			else
			{
				entry.Value = "0";
			}
		}
		
		/// <summary>
		/// Unlike the other helpers, this one does not trim the text. Whitespace-only input is
		/// rejected only when bRequired is set; otherwise it is stored unchanged. stFieldName
		/// appears only in the error message.
		/// </summary>
		protected bool SaveAndValidateString(System.Windows.Forms.TextBox tbTextbox, string stFieldName, bool bRequired, string stConfigKey, out string stMessage, out Control failedControl)
		{
			string stValue = tbTextbox.Text;
			if (bRequired && (string.IsNullOrWhiteSpace(stValue)))
			{
				stMessage = string.Format("Field {0} cannot be empty.", stFieldName);
				failedControl = tbTextbox;
				return false;
			}
			
			ITestActionConfigurationEntry entry = _action.Configuration[stConfigKey];
			Debug.Assert(entry != null);
			entry.Value = stValue;
			
			stMessage = "";
			failedControl = null;
			return true;
		}


		protected void SetToolTips(ToolTip toolTip, Dictionary<Control, string> map)
		{
			foreach (KeyValuePair<Control, string> kvp in map)
			{
				toolTip.SetToolTip(kvp.Key, kvp.Value);
			}
		}

		/// <summary>
		/// The configuration indexer yields null for an unknown key, so the key is added here. Only
		/// the Load helpers call this method.
		/// </summary>
		private ITestActionConfigurationEntry GetOrCreateConfigEntry(string stConfigKey)
		{
			ITestActionConfigurationEntry entry = _action.Configuration[stConfigKey];
			if (entry == null)
			{
				entry = _action.Configuration.Add(stConfigKey);
			}
			return entry;
		}
		
		#region Windows Forms Designer Code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// AbstractConfigurator
			// 
			this.AutoSize = true;
			this.MinimumSize = new System.Drawing.Size(50, 50);
			this.Name = "AbstractConfigurator";
			this.Size = new System.Drawing.Size(275, 50);
			this.ResumeLayout(false);
		}
		
		#endregion
	}
	
	/// <summary>
	/// Page for checking resolution. Besides the placeholder and the library manager, it has an
	/// "Error expected" box. When that box is checked, the library control is disabled and saved
	/// without validation.
	/// </summary>
	[DesignerCategory("UserControl")]
	class CheckResolutionConfigurator : AbstractConfigurator
	{
		#region Designer Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components;
		
		private ToolTip _toolTip;
		private CheckBox _cbExpectNotResolved;
		private LibraryControl _libraryControl;
		private TextBox _tbPlaceholder;
		private Label _lbPlaceholder;
		private LibraryManagerControl _libraryManagerControl;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._cbExpectNotResolved = new System.Windows.Forms.CheckBox();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this._tbPlaceholder = new System.Windows.Forms.TextBox();
			this._lbPlaceholder = new System.Windows.Forms.Label();
			this._libraryManagerControl = new LibraryManagerControl();
			this.SuspendLayout();
			// 
			// _cbExpectNotResolved
			// 
			this._cbExpectNotResolved.AutoSize = true;
			this._cbExpectNotResolved.Location = new System.Drawing.Point(133, 75);
			this._cbExpectNotResolved.Name = "_cbExpectNotResolved";
			this._cbExpectNotResolved.Size = new System.Drawing.Size(95, 17);
			this._cbExpectNotResolved.TabIndex = 3;
			this._cbExpectNotResolved.Text = "Error expected";
			this._cbExpectNotResolved.UseVisualStyleBackColor = true;
			this._cbExpectNotResolved.CheckedChanged += new System.EventHandler(this._cbExpectNotResolved_CheckedChanged_1);
			// 
			// _libraryControl
			// 
			this._libraryControl.AllowPlaceholders = false;
			this._libraryControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(8, 98);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(313, 92);
			this._libraryControl.TabIndex = 4;
			// 
			// _tbPlaceholder
			// 
			this._tbPlaceholder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._tbPlaceholder.Location = new System.Drawing.Point(133, 11);
			this._tbPlaceholder.Name = "_tbPlaceholder";
			this._tbPlaceholder.Size = new System.Drawing.Size(188, 20);
			this._tbPlaceholder.TabIndex = 1;
			// 
			// _lbPlaceholder
			// 
			this._lbPlaceholder.AutoSize = true;
			this._lbPlaceholder.Location = new System.Drawing.Point(11, 14);
			this._lbPlaceholder.Name = "_lbPlaceholder";
			this._lbPlaceholder.Size = new System.Drawing.Size(63, 13);
			this._lbPlaceholder.TabIndex = 0;
			this._lbPlaceholder.Text = "Placeholder";
			// 
			// _libraryManagerControl
			// 
			this._libraryManagerControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(8, 36);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(313, 29);
			this._libraryManagerControl.TabIndex = 2;
			// 
			// CheckResolutionConfigurator
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._cbExpectNotResolved);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._tbPlaceholder);
			this.Controls.Add(this._lbPlaceholder);
			this.Controls.Add(this._libraryManagerControl);
			this.Name = "CheckResolutionConfigurator";
			this.Size = new System.Drawing.Size(374, 223);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		public CheckResolutionConfigurator()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		/// <summary>
		/// Applies the constraint at once so the enabled state of the library control matches the
		/// checkbox from the start.
		/// </summary>
		public CheckResolutionConfigurator(ITestAction action) : base (action)
		{
			InitializeComponent();
			UpdateConfigurationConstraints();
		}

		protected override void OnLoad(EventArgs e)
		{
			// The placeholder tooltip is formatted with the runner's placeholder prefix and shared
			// by the textbox and its label.
			string toolTipPlaceholder = string.Format(Strings.ResolutionToolTipPlaceholder, AbstractLibraryTestRunner.PLACEHOLDER_PREFIX);
			Dictionary<Control, string> map = new Dictionary<Control, string>();
			map.Add(_tbPlaceholder, toolTipPlaceholder);
			map.Add(_lbPlaceholder, toolTipPlaceholder);
			map.Add(_cbExpectNotResolved, Strings.ResolutionExpectErrorTooltip);
			SetToolTips(_toolTip, map);
		}

		public override void Reload()
		{
			// Needs to be done before library is reloaded to filter out placehldr libraries
			base.Reload();
			_libraryManagerControl.Reload(this);
			_libraryControl.Reload(this);
			LoadString(_tbPlaceholder, LibmanTestDriver.CFG_STR_PLACEHOLDER);
			LoadFlag(_cbExpectNotResolved, LibmanTestDriver.CFG_FLAG_EXPECT_RESOLUTION_ERROR);
			// Runs after the flag is loaded. Running it earlier would set the enabled state from
			// the previous checkbox value.
			UpdateConfigurationConstraints();
		}

		public override bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			// Read before the flag is saved, so the choice follows what the checkbox shows right
			// now.
			bool bValidate = !_cbExpectNotResolved.Checked;
			
			// Needs to be done before library is saved to filter out placeholder libraries
			SaveFlag(_cbExpectNotResolved, LibmanTestDriver.CFG_FLAG_EXPECT_RESOLUTION_ERROR);
			
			// The chain stops at the first failure, so the outputs describe that step and later
			// steps in the chain are not saved. The placeholder is required, and the label text
			// serves as its field name.
			bool retVal = base.SaveAndValidate(out stMessage, out failedControl)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& SaveAndValidateString(_tbPlaceholder, _lbPlaceholder.Text, true, LibmanTestDriver.CFG_STR_PLACEHOLDER, out stMessage, out failedControl);

			// If an error is expected, the library values are still stored through Save without
			// validation, even when an earlier step failed. If not, the && skips the library
			// control after any earlier failure.
			if(bValidate)
			{
				retVal = retVal && _libraryControl.SaveAndValidate(this, out stMessage, out failedControl);
			}
			else
			{
				_libraryControl.Save(this);
			}
			return retVal;
		}
		
		void UpdateConfigurationConstraints()
		{
			_libraryControl.Enabled = !_cbExpectNotResolved.Checked;
		}
		
		void _cbExpectNotResolved_CheckedChanged_1(object sender, EventArgs e)
		{
			UpdateConfigurationConstraints();
		}
	}
	
	/// <summary>
	/// Page for setting a redirect. Its structure matches the resolution page, with "Reset to
	/// default" disabling the library control and skipping its validation.
	/// </summary>
	[DesignerCategory("UserControl")]
	class SetRedirectConfigurator : AbstractConfigurator
	{
		#region Designer Code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components;
		
		private ToolTip _toolTip;
		private LibraryControl _libraryControl;
		private TextBox _tbPlaceholder;
		private Label _lbPlaceholder;
		private LibraryManagerControl _libraryManagerControl;
		private CheckBox _cbResetToDefault;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this._tbPlaceholder = new System.Windows.Forms.TextBox();
			this._lbPlaceholder = new System.Windows.Forms.Label();
			this._libraryManagerControl = new LibraryManagerControl();
			this._cbResetToDefault = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _libraryControl
			// 
			this._libraryControl.AllowPlaceholders = false;
			this._libraryControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 89);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(334, 92);
			this._libraryControl.TabIndex = 4;
			// 
			// _tbPlaceholder
			// 
			this._tbPlaceholder.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._tbPlaceholder.Location = new System.Drawing.Point(118, 40);
			this._tbPlaceholder.Name = "_tbPlaceholder";
			this._tbPlaceholder.Size = new System.Drawing.Size(219, 20);
			this._tbPlaceholder.TabIndex = 2;
			// 
			// _lbPlaceholder
			// 
			this._lbPlaceholder.AutoSize = true;
			this._lbPlaceholder.Location = new System.Drawing.Point(3, 43);
			this._lbPlaceholder.Name = "_lbPlaceholder";
			this._lbPlaceholder.Size = new System.Drawing.Size(63, 13);
			this._lbPlaceholder.TabIndex = 1;
			this._lbPlaceholder.Text = "Placeholder";
			// 
			// _libraryManagerControl
			// 
			this._libraryManagerControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(3, 5);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(334, 29);
			this._libraryManagerControl.TabIndex = 0;
			// 
			// _cbResetToDefault
			// 
			this._cbResetToDefault.AutoSize = true;
			this._cbResetToDefault.Location = new System.Drawing.Point(118, 66);
			this._cbResetToDefault.Name = "_cbResetToDefault";
			this._cbResetToDefault.Size = new System.Drawing.Size(101, 17);
			this._cbResetToDefault.TabIndex = 3;
			this._cbResetToDefault.Text = "Reset to default";
			this._cbResetToDefault.UseVisualStyleBackColor = true;
			this._cbResetToDefault.CheckedChanged += new System.EventHandler(this._cbResetToDefault_CheckedChanged);
			// 
			// SetRedirectConfigurator
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._cbResetToDefault);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._tbPlaceholder);
			this.Controls.Add(this._lbPlaceholder);
			this.Controls.Add(this._libraryManagerControl);
			this.Name = "SetRedirectConfigurator";
			this.Size = new System.Drawing.Size(365, 210);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		
		public SetRedirectConfigurator()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}
		
		/// <summary>
		/// This constructor does not apply the constraint; OnLoad and Reload do that.
		/// </summary>
		public SetRedirectConfigurator(ITestAction action) : base (action)
		{
			InitializeComponent();
		}

		protected override void OnLoad(EventArgs e)
		{
			Dictionary<Control, string> map = new Dictionary<Control, string>();
			string toolTip = string.Format(Strings.RedirectPlaceholderToolTip, AbstractLibraryTestRunner.PLACEHOLDER_PREFIX);
			map.Add(_tbPlaceholder, toolTip);
			map.Add(_lbPlaceholder, toolTip);
			map.Add(_cbResetToDefault, Strings.RedirectDefaultCBToolTip);
			SetToolTips(_toolTip, map);
			
			UpdateConfigurationConstraints();
		}

		public override void Reload()
		{
			// Needs to be done before library is reloaded to filter out placehldr libraries
			base.Reload();
			_libraryManagerControl.Reload(this);
			_libraryControl.Reload(this);
			LoadString(_tbPlaceholder, LibmanTestDriver.CFG_STR_PLACEHOLDER);
			LoadFlag(_cbResetToDefault, LibmanTestDriver.CFG_FLAG_RESET_TO_DEFAULT);
			UpdateConfigurationConstraints();
		}

		public override bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			// Needs to be done before library is saved to filter out placeholder libraries
			bool retVal = base.SaveAndValidate(out stMessage, out failedControl)
				&& _libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& SaveAndValidateString(_tbPlaceholder, _lbPlaceholder.Text, true, LibmanTestDriver.CFG_STR_PLACEHOLDER, out stMessage, out failedControl);
			
			// Saved after the chain whatever its result, so the flag is stored even when
			// validation failed.
			SaveFlag(_cbResetToDefault, LibmanTestDriver.CFG_FLAG_RESET_TO_DEFAULT);
			
			bool bValidate = !_cbResetToDefault.Checked;
			// The library control is validated only if every earlier step passed and reset is
			// unchecked. Otherwise it is stored through Save and the earlier result is returned.
			// For example, if reset is unchecked and the placeholder is empty, the library values
			// are saved and false is returned with the placeholder message.
			if (retVal && bValidate)
			{
				retVal = _libraryControl.SaveAndValidate(this, out stMessage, out failedControl);
				return retVal;
			}
			else
			{
				_libraryControl.Save(this);
				return retVal;
			}
		}
		
		void UpdateConfigurationConstraints()
		{
			_libraryControl.Enabled = !_cbResetToDefault.Checked;
		}
		
		void _cbResetToDefault_CheckedChanged(object sender, EventArgs e)
		{
			UpdateConfigurationConstraints();
		}
	}

	/// <summary>
	/// Page for checking whether a reference is hidden. The library control here accepts
	/// placeholders, and there are no tooltips or enable constraints.
	/// </summary>
	[DesignerCategory("UserControl")]
	class HideReferenceCheckerConfigurator : AbstractConfigurator
	{
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.IContainer components;
		private CheckBox _cbHide;
		private LibraryControl _libraryControl;
		private LibraryManagerControl _libraryManagerControl;

		private void InitializeComponent()
		{
			this._cbHide = new System.Windows.Forms.CheckBox();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this._libraryManagerControl = new LibraryManagerControl();
			this.SuspendLayout();
			// 
			// _cbHide
			// 
			this._cbHide.AutoSize = true;
			this._cbHide.Location = new System.Drawing.Point(3, 133);
			this._cbHide.Name = "_cbHide";
			this._cbHide.Size = new System.Drawing.Size(303, 17);
			this._cbHide.TabIndex = 300;
			this._cbHide.Text = "Check, if \'Hide this reference in the dependency tree\' is set";
			this._cbHide.UseVisualStyleBackColor = true;
			// 
			// _libraryControl
			// 
			this._libraryControl.AllowPlaceholders = true;
			this._libraryControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 0);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(315, 92);
			this._libraryControl.TabIndex = 100;
			// 
			// _libraryManagerControl
			// 
			this._libraryManagerControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(3, 98);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(315, 29);
			this._libraryManagerControl.TabIndex = 200;
			// 
			// HideReferenceCheckerConfigurator
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._libraryManagerControl);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._cbHide);
			this.Name = "HideReferenceCheckerConfigurator";
			this.Size = new System.Drawing.Size(359, 159);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		public HideReferenceCheckerConfigurator() : base()
		{
			this.InitializeComponent();
		}

		public HideReferenceCheckerConfigurator(ITestAction action) : base(action)
		{
			this.InitializeComponent();
		}

		public override void Reload()
		{
			// The hide flag is loaded before the library controls reload. No enabled state depends
			// on it.
			base.Reload();
			this.LoadFlag(this._cbHide, LibmanTestDriver.CFG_HIDE_REFERENCE);
			this._libraryControl.Reload(this);
			this._libraryManagerControl.Reload(this);
		}

		public override bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl)
		{
			// The library control is validated before the library manager, and the chain stops at
			// the first failure. The hide flag below is saved whatever the outcome.
			bool success = base.SaveAndValidate(out stMessage, out failedControl)
				&& this._libraryControl.SaveAndValidate(this, out stMessage, out failedControl)
				&& this._libraryManagerControl.SaveAndValidate(this, out stMessage, out failedControl);
			this.SaveFlag(this._cbHide, LibmanTestDriver.CFG_HIDE_REFERENCE);
			return success;
		}
	}
}
