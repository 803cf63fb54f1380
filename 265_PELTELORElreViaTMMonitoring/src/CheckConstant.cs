/*
 * Edits a test action's configuration through a page with three settings: the variable to read,
 * the loop count and the read delay in milliseconds (keys SReadVariable, SCountLoops, SReadDelay).
 * The action-taking constructor creates any missing entry before Reload copies the stored strings
 * into the controls. SaveAndValidate writes the controls back in a fixed order and returns the
 * message and control of the first invalid one.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMMonitoring
{
	public partial class CheckConstant : UserControl, ITestCaseConfiguratorPage
	{
		#region Member variables

		/// <summary>
		/// Configuration source and target for every read and save; it is null after the
		/// parameterless constructor, where Reload and saving would fail.
		/// </summary>
		private readonly ITestAction _action;

		#endregion

		#region Construction

		public CheckConstant()
		{
			this.InitializeComponent();
		}

		
		public CheckConstant(ITestAction action) : this()
		{
			this._action = action;

			// Entries are added only when absent, so stored values survive opening the page, and
			// all three keys exist before Reload indexes them; a new action starts with count 10
			// and delay 200.
			if (!_action.Configuration.Contains("SReadVariable"))
				_action.Configuration.Add("SReadVariable");
			if (!_action.Configuration.Contains("SCountLoops"))
			{
				_action.Configuration.Add("SCountLoops");
				_action.Configuration["SCountLoops"].Value = "10";
			}
			if (!_action.Configuration.Contains("SReadDelay"))
			{
				_action.Configuration.Add("SReadDelay");
				_action.Configuration["SReadDelay"].Value = "200";
			}
			this.Reload();
		}
		#endregion

		#region ITestCaseConfiguratorPage Members

		public string PageName
		{
			get { return "Check Constant"; }
		}


		public Control Control
		{
			get { return this; }
		}

	
		public void Reload()
		{
			ITestActionConfigurationEntry entry = _action.Configuration["SReadVariable"];
			this._variableTextBox.Text = entry.Value.Trim();

			entry = _action.Configuration["SCountLoops"];
			// The invariant culture matches how the save steps format the numbers. Text that is
			// not a number makes decimal.Parse throw, and a value outside the control's range (0
			// to Int32.MaxValue) is rejected by NumericUpDown.
			this._countLoopsNumeric.Value = decimal.Parse(entry.Value.Trim(), CultureInfo.InvariantCulture);

			entry = _action.Configuration["SReadDelay"];
			this._millisecondsNumeric.Value = decimal.Parse(entry.Value.Trim(), CultureInfo.InvariantCulture);
		}


		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			stMessage = String.Empty;
			failedControl = null;

			// && stops at the first failure, e.g. a bad loop count leaves the new variable name
			// already written and the delay untouched; the out values come from the last step run.
			return this.SaveAndValidateVariableName(out stMessage, out failedControl)
				&& this.SaveAndValidateCountLoops(out stMessage, out failedControl)
				&& this.SaveAndValidateDelay(out stMessage, out failedControl);
		}


		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		#endregion

		#region Helper methods
		
		bool SaveAndValidateVariableName(out string stMessage, out Control failedControl)
		{
			bool ok = true;
			stMessage = String.Empty;
			failedControl = null;

			// Whitespace-only input counts as empty, and the trimmed name is what gets stored.
			string stVariable = this._variableTextBox.Text.Trim();
			if (string.IsNullOrEmpty(stVariable))
			{
				stMessage = "Please specify the variable to check";
				failedControl = this._variableTextBox;
				ok = false;
			}
			else
				_action.Configuration["SReadVariable"].Value = stVariable;

			return ok;
		}

		bool SaveAndValidateCountLoops(out string stMessage, out Control failedControl)
		{
			stMessage = String.Empty;
			failedControl = null;

			decimal count = this._countLoopsNumeric.Value;
			// Zero is rejected, so at least one loop is stored; 10 is saved as the text "10".
			if (count <= 0)
			{
				stMessage = "Please specify the number of loops";
				failedControl = this._countLoopsNumeric;
				return false;
			}

			_action.Configuration["SCountLoops"].Value = count.ToString(CultureInfo.InvariantCulture);
			return true;
		}

		bool SaveAndValidateDelay(out string stMessage, out Control failedControl)
		{
			stMessage = String.Empty;
			failedControl = null;

			decimal delay = this._millisecondsNumeric.Value;
			// Zero is accepted here, unlike the loop count.
			if (delay < 0)
			{
				stMessage = "Please specify a positive delay time";
				failedControl = this._millisecondsNumeric;
				return false;
			}

			_action.Configuration["SReadDelay"].Value = delay.ToString(CultureInfo.InvariantCulture);
			return true;
		}

		bool SaveAndValidateExpectedIncrement(out string stMessage, out Control failedControl)
		{
			stMessage = String.Empty;
			failedControl = null;

			decimal delay = this._millisecondsNumeric.Value;
			if (delay <= 0)
			{
				stMessage = "Please specify the expected increment";
				failedControl = this._millisecondsNumeric;
				return false;
			}

			_action.Configuration["SExpectedIncrement"].Value = delay.ToString(CultureInfo.InvariantCulture);
			return true;
		}
		#endregion
	}
}
