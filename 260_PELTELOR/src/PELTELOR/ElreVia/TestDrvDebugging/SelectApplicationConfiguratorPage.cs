/*
 * Lets a test action pick the application it targets and keeps that choice in the action's
 * configuration under Common.CFG_APPLICATION. Reload fills the combo box with a placeholder entry
 * and the full names of the non-hidden application objects in the primary project, then shows the
 * stored value. SaveAndValidate writes the combo box text back, storing null when the placeholder
 * is chosen. The two-argument constructor supplies the action and page name, and Reload must run
 * before the stored value is shown.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
	public partial class SelectApplicationConfiguratorPage : UserControl, ITestCaseConfiguratorPage
	{
		/// <summary>
		/// Placeholder entry: it is the default when nothing is stored, and saving it stores null
		/// instead of this text.
		/// </summary>
		private static readonly string ACTIVE_APPLICATION = @"<Active application>";

		public SelectApplicationConfiguratorPage()
		{
			InitializeComponent();
		}

		public SelectApplicationConfiguratorPage(ITestAction action, string stPageName) : this()
		{
			_action = action;
			_stPageName = stPageName;
		}

		private ITestAction _action;
		private string _stPageName;

		public void Reload()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				_applicationComboBox.Items.Clear();
				_applicationComboBox.Items.Add(ACTIVE_APPLICATION);

				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (primaryProject != null)
				{
					foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle))
					{
						IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, objectGuid);
						// Only application objects that are not hidden are offered.
						if (typeof(IApplicationObject).IsAssignableFrom(objectStub.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(objectStub.ObjectType))
						{
							_applicationComboBox.Items.Add(APEnvironment.ObjectMgr.GetFullName(primaryProject.Handle, objectGuid));
						}
					}
				}

				// Text is set directly rather than a selected index, so a stored name missing from
				// the list still shows and saves unchanged.
				_applicationComboBox.Text = Common.GetOptionalString(_action, Common.CFG_APPLICATION, ACTIVE_APPLICATION);
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#region ITestCaseConfiguratorPage Members

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// An empty entry fails and returns the combo box as the control to focus; on success
			// both out values are null.
			if (String.IsNullOrEmpty(_applicationComboBox.Text))
			{
				stMessage = Properties.Resources.ApplicationRequired;
				failedControl = _applicationComboBox;
				return false;
			}

			if (_applicationComboBox.Text == ACTIVE_APPLICATION)
			{
				Common.SetValue(_action, Common.CFG_APPLICATION, null);
			}
			else
			{
				Common.SetValue(_action, Common.CFG_APPLICATION, _applicationComboBox.Text);
			}

			stMessage = null;
			failedControl = null;
			return true;
		}

		public string PageName
		{
			get { return _stPageName; }
		}

		public Control Control
		{
			get { return this; }
		}

		public bool CanExecuteStandardCommand(Guid commandGuid)
		{
			return false;
		}

		public void ExecuteStandardCommand(Guid commandGuid)
		{
		}

		#endregion
	}
}
