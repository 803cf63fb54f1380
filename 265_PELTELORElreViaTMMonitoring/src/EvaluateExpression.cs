/*
 * Edits a test action's configuration for an expression check: the expression, the expected value,
 * the expected type and an optional instance path, kept under the MonitoringTestRunner.CFG_* keys.
 * The action-taking constructor adds any missing entry, with the type starting as "Any" and the
 * path as empty, then Reload trims each stored string into its text box. SaveAndValidate runs four
 * save steps in order (expression, value, type, path); each writes its entry only when valid, and
 * later steps are skipped after a failure. The instance path can also be built from the one node
 * selected in the primary project.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMMonitoring
{
	public partial class EvaluateExpression : UserControl, ITestCaseConfiguratorPage
	{
		#region Member variables

		/// <summary>
		/// Action whose configuration this page reads and writes; it stays null after the
		/// parameterless constructor.
		/// </summary>
		private ITestAction _action;

		#endregion

		#region Construction

		public EvaluateExpression()
		{
			this.InitializeComponent();
		}

		public EvaluateExpression(ITestAction action) : this()
		{
			this._action = action;

			// Adding only missing keys keeps stored values and guarantees that Reload can index
			// all four entries.
			if (!_action.Configuration.Contains(MonitoringTestRunner.CFG_EXPRESSION))
				_action.Configuration.Add(MonitoringTestRunner.CFG_EXPRESSION);
			if (!_action.Configuration.Contains(MonitoringTestRunner.CFG_EFFECTIVE_VALUE))
				_action.Configuration.Add(MonitoringTestRunner.CFG_EFFECTIVE_VALUE);
			if (!_action.Configuration.Contains(MonitoringTestRunner.CFG_TYPE))
			{
				_action.Configuration.Add(MonitoringTestRunner.CFG_TYPE);
				_action.Configuration[MonitoringTestRunner.CFG_TYPE].Value = "Any";
			}

			if (!_action.Configuration.Contains(MonitoringTestRunner.CFG_POU_PATH))
			{
				_action.Configuration.Add(MonitoringTestRunner.CFG_POU_PATH);
				_action.Configuration[MonitoringTestRunner.CFG_POU_PATH].Value = String.Empty;
			}
			this.Reload();
		}
		#endregion

		#region ITestCaseConfiguratorPage Members

		public string PageName
		{
			get { return "Evaluate Expression"; }
		}


		public Control Control
		{
			get { return this; }
		}


		public void Reload()
		{
			ITestActionConfigurationEntry entry = _action.Configuration[MonitoringTestRunner.CFG_EXPRESSION];
			this._expressionTextBox.Text = entry.Value.Trim();

			entry = _action.Configuration[MonitoringTestRunner.CFG_EFFECTIVE_VALUE];
			this._expectedValueTextBox.Text = entry.Value.Trim();

			entry = _action.Configuration[MonitoringTestRunner.CFG_TYPE];
			this._expectedTypeTextBox.Text = entry.Value.Trim();

			entry = _action.Configuration[MonitoringTestRunner.CFG_POU_PATH];
			 this._pouTextBox.Text = entry.Value.Trim();
		}


		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			bool ok = true;
			stMessage = String.Empty;
			failedControl = null;

			// Each step runs only while ok is still true, so the out values describe the first
			// failure, or are empty and null when all pass.
			if (ok)
				ok = this.SaveAndValidateExpression(out stMessage, out failedControl);
			if (ok)
				ok = this.SaveAndValidateExpectedValue(out stMessage, out failedControl);
			if (ok)
				ok = this.SaveAndValidateExpectedType(out stMessage, out failedControl);
			if (ok)
				ok = this.SaveAndValidatePou(out stMessage, out failedControl);

			return ok;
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

		protected bool SaveAndValidateExpression(out string stMessage, out Control failedControl)
		{
			bool ok = true;
			stMessage = String.Empty;
			failedControl = null;

			string stExpression = this._expressionTextBox.Text.Trim();
			if (string.IsNullOrEmpty(stExpression))
			{
				stMessage = "Please specify the expression to evaluate";
				failedControl = this._expressionTextBox;
				ok = false;
			}
			else
				_action.Configuration[MonitoringTestRunner.CFG_EXPRESSION].Value = stExpression;

			return ok;
		}


		protected bool SaveAndValidateExpectedValue(out string stMessage, out Control failedControl)
		{
			bool ok = true;
			stMessage = String.Empty;
			failedControl = null;

			// The value is kept as trimmed text; no check against the expected type is made here.
			string stValue = this._expectedValueTextBox.Text.Trim();
			if (string.IsNullOrEmpty(stValue))
			{
				stMessage = "Please specify the expected value";
				failedControl = this._expectedValueTextBox;
				ok = false;
			}
			else
				_action.Configuration[MonitoringTestRunner.CFG_EFFECTIVE_VALUE].Value = stValue;

			return ok;
		}

		protected bool SaveAndValidatePou(out string stMessage, out Control failedControl)
		{
			bool ok = true;
			stMessage = String.Empty;
			failedControl = null;
			// An empty path is accepted and stored, which clears a previously saved path.
			string pou = this._pouTextBox.Text.Trim();
			if (pou == null)
			{
				pou = String.Empty;
				return ok;
			}
			_action.Configuration[MonitoringTestRunner.CFG_POU_PATH].Value = pou;
			return ok;
		}

		protected bool SaveAndValidateExpectedType(out string stMessage, out Control failedControl)
		{
			bool ok = true;
			stMessage = String.Empty;
			failedControl = null;

			string stType = this._expectedTypeTextBox.Text.Trim();
			if (string.IsNullOrEmpty(stType))
			{
				stMessage = "Please specify the expected TypeClass value";
				failedControl = this._expectedTypeTextBox;
				ok = false;
			}
			else
			{
				try
				{
					// Enum.Parse ignores case, so "any" passes, but the text is stored as typed,
					// not as the enum's own spelling. Enum.Parse also accepts numeric strings.
					TypeClass type = (TypeClass)Enum.Parse(typeof(TypeClass), stType, true);
					_action.Configuration[MonitoringTestRunner.CFG_TYPE].Value = stType;
				}
				catch (Exception e)
				{
					// Only parse failures become a validation message; any other exception
					// propagates to the caller.
					if (e is FormatException || e is ArgumentException)
					{
						stMessage = string.Format("{0} is no valid type.", stType);
						failedControl = this._expectedTypeTextBox;
						ok = false;
					}
					else
						throw;
				}
			}

			return ok;
		}

		private string PouPath
		{
			get { return this._pouTextBox.Text.Trim(); }
			// Null becomes empty and the text is trimmed, matching what SaveAndValidatePou stores.
			set
			{
				if (value == null)
					value = String.Empty;
				this._pouTextBox.Text = value.Trim();
			}
		}


		
		/// <summary>
		/// Builds the dot-separated path from the root down to the given node, which must not be
		/// null because the loop reads it before any check. Example: C under B under A collects [C,
		/// B, A], then joins them backwards into "A.B.C".
		/// </summary>
		string GetSVNodeFullPath(ISVNode svnode)
		{
			List<ISVNode> lstNames = new List<ISVNode>();
			do
			{
				lstNames.Add(svnode);
				svnode = svnode.Parent;
			}
			while (svnode != null);

			StringBuilder sb = new StringBuilder();
			// Walking the list backwards puts the root first, and a dot is appended after every
			// name except the last.
			for (int i = lstNames.Count - 1; i >= 0; i--)
			{
				sb.Append(lstNames[i].Name);
				if (0 < i)
					sb.Append('.');

			}

			return sb.ToString();
		}
		#endregion

		

		void _btnSelectFromNavigator_Click(object sender, EventArgs e)
		{
			IProject project = APEnvironment.Engine.Projects.PrimaryProject;
			// The path is taken only when exactly one node is selected; with none or several the
			// text box keeps its content.
			if (project != null && project.SelectedSVNodes.Length == 1)
			{
				ISVNode selectedSVNode = project.SelectedSVNodes[0];
				if (selectedSVNode != null)
					this.PouPath = this.GetSVNodeFullPath(selectedSVNode);
			}
		}
	}
}
