/*
 * Configuration page for a test action that closes the editor of one chosen object or all editors,
 * with an optional timeout. Reload copies the stored ObjectPath, CloseAll and Timeout entries into
 * the controls, and SaveAndValidate checks the controls and writes them back. An empty stored path
 * together with CloseAll set stands for closing every editor, and ticking the close-all box
 * disables the object selector.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;
using TestManagerAPI = PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMObjects
{
	/// <summary>
	/// Configuration dialog for the close editor test case
	/// </summary>
	partial class CloseEditorConfigurator : ConfigurationPageBase
	{
		internal CloseEditorConfigurator()
		{
			Initialize();
		}

		internal CloseEditorConfigurator(ITestAction action)
			: base(action)
		{
			Initialize();
		}
		void Initialize()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // This runs after InitializeComponent because toolTipTimeout exists only once the
            // designer code has run. The "\n" is passed as the format argument, so a placeholder
            // in the resource text becomes a line break.
            InitTooltips();
        }

		private void InitTooltips()
		{
			// Set tooltip for timeout
			this.toolTipTimeout.SetToolTip(_textBoxTimeout, string.Format(Strings.TooltipTimeout, "\n"));
		}

		/// <summary>
		/// Interface: Initialisiert alle Silemente neu.
		/// </summary>
		public override void Reload()
		{
			_selectObject.ObjectPath = this.ObjectToClose;
			// Setting Checked to a new value raises CheckedChanged, so the selector's enabled
			// state follows the loaded flag.
			_closeAllEditors.Checked = this.CloseAllEditors;
			_textBoxTimeout.Text = this.Timeout;
		}

		public override bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// Validation fails only when no object is chosen and close-all is off; with close-all
			// on, an empty path is accepted.
			if ((_selectObject.ObjectPath == string.Empty) && (_closeAllEditors.Checked == false))
			{
				stMessage = Strings.ObjectSelectionNecessaryError;
				failedControl = _selectObject.PathControl;
				return false;
			}

			stMessage = null;
			failedControl = null;
			if (_closeAllEditors.Checked == false)
			{
				this.ObjectToClose = _selectObject.ObjectPath;
			}
			else
			{ // Empty pathname => close all
				this.ObjectToClose = string.Empty;
			}

			// Timeout
			string stTimeout = _textBoxTimeout.Text.Trim();
			// A blank timeout is skipped and leaves the stored entry as it was. A timeout error
			// does not return at once: CloseAllEditors is still written, and the result comes from
			// failedControl. For example, "-5" parses but is rejected, while "30" is stored as
			// text.
			if (!string.IsNullOrEmpty(stTimeout))
			{
				int nTimeout;
				if (!Int32.TryParse(stTimeout, out nTimeout))
				{
					stMessage = Strings.RequiredParamIntegerExpectedError;
					failedControl = _textBoxTimeout;
				}
				else
				{
					if (nTimeout < 0)
					{
						stMessage = Strings.RequiredParamNonNegativeValueExpectedError;
						failedControl = _textBoxTimeout;
					}
					else
					{
						this.Timeout = stTimeout;
					}
				}
			}
			
			this.CloseAllEditors = _closeAllEditors.Checked;
            
			return failedControl == null;
		}

		public override Control Control
		{ 
			get
			{
				return this;
			}
		}

		string ObjectToClose
		{ 
			get
			{
				return ((ITestActionConfigItem) this.GetConfigEntry("ObjectPath")).Value;
			}
			set
			{
				((ITestActionConfigItem) this.GetConfigEntry("ObjectPath")).Value = value;
			}
		}

		bool CloseAllEditors
		{
			get
			{
				bool bCloseAll = false;
				// A missing or unparsable entry such as "yes" reads as false; "True" and "False",
				// which the setter writes, parse in any case.
				if (!Boolean.TryParse(((ITestActionConfigItem) this.GetConfigEntry("CloseAll")).Value, out bCloseAll))
				{
					bCloseAll = false;
				}
				return bCloseAll;
			}
			set
			{
				((ITestActionConfigItem) this.GetConfigEntry("CloseAll")).Value = value.ToString();
			}
		}

		string Timeout
		{
			get 
			{
				// Timeout is an optional entry, so Contains is checked before indexing, and a
				// missing entry reads as an empty string.
				if (this.Action.Configuration.Contains("Timeout"))
				{
					return this.Action.Configuration["Timeout"].Value;
				}
				else
				{
					return string.Empty;
				}
			}
			set 
			{				
				bool bNewValueNotEmpty = !string.IsNullOrEmpty(_textBoxTimeout.Text.Trim());				
				bool bOldValueExists = !string.IsNullOrEmpty(this.Timeout);
				// The entry is created only when the text box holds non-blank text; a blank box
				// leaves any existing entry untouched.
				if (bNewValueNotEmpty)
				{
					if (!bOldValueExists)
					{
						// Neuen Config-Wert anlegen
						this.Action.Configuration.Add("Timeout");
					}
					// Wert setzen/ändern
					this.Action.Configuration["Timeout"].Value = value;
				}
			}
		}

		private void _closeAllEditors_CheckedChanged(object sender, EventArgs e)
		{			
		    _selectObject.Enabled = !_closeAllEditors.Checked;
		}
	}
}
