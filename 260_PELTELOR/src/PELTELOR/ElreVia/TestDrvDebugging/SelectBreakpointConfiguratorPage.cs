/*
 * Edits the breakpoint location a test action refers to: library project, object full name,
 * namespace GUID, position, application and an optional instance path, all kept in the action's
 * configuration through Common. Reload fills the project list with library ids and the application
 * list with non-hidden application objects of the primary project, then loads the stored values.
 * SaveAndValidate checks the fields in a fixed order, stops at the first failure, and only then
 * writes them all back. Placeholder entries stand for the primary project and the active
 * application and are saved as null. Typing a position shows it as readable text, and picking an
 * existing breakpoint fills every field from it.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
	public partial class SelectBreakpointConfiguratorPage : UserControl, ITestCaseConfiguratorPage
	{
		/// <summary>
		/// Placeholder for the primary project; saved as null under CFG_LIBRARY and shown on load
		/// when no library is stored.
		/// </summary>
		private static readonly string PROJECT = @"<Project>";
		private static readonly string ACTIVE_APPLICATION = @"<Active application>";

		public SelectBreakpointConfiguratorPage()
		{
			InitializeComponent();
		}

		public SelectBreakpointConfiguratorPage(ITestAction action, string stPageName, bool bAllowInstancePathSelection) : this()
		{
			_action = action;
			_stPageName = stPageName;
			_bAllowInstancePathSelection = bAllowInstancePathSelection;

			// With instance paths disallowed, the controls are hidden and Reload and
			// SaveAndValidate never touch CFG_INSTANCEPATH, so any stored value stays as it is.
			if (!_bAllowInstancePathSelection)
			{
				_instancePathCheckBox.Visible = false;
				_instancePathTextBox.Visible = false;
			}
		}

		ITestAction _action;
		string _stPageName;
		bool _bAllowInstancePathSelection;

		public void Reload()
		{
			try
			{
				this.Cursor = Cursors.WaitCursor;
				_projectComboBox.Items.Clear();
				_projectComboBox.Items.Add(PROJECT);

				foreach (IProject project in APEnvironment.Engine.Projects.Projects)
				{
					// Only library projects are listed, by their Id.
					if (project.Library)
					{
						_projectComboBox.Items.Add(project.Id);
					}
				}

				_applicationComboBox.Items.Clear();
				_applicationComboBox.Items.Add(ACTIVE_APPLICATION);

				IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
				if (primaryProject != null)
				{
					foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle))
					{
						IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, objectGuid);
						if (typeof(IApplicationObject).IsAssignableFrom(objectStub.ObjectType) && !typeof(IHiddenObject).IsAssignableFrom(objectStub.ObjectType))
						{
							_applicationComboBox.Items.Add(APEnvironment.ObjectMgr.GetFullName(primaryProject.Handle, objectGuid));
						}
					}
				}

				// The stored library name is shown in lower case; an empty value falls back to the
				// placeholder.
				_projectComboBox.Text = Common.GetOptionalString(_action, Common.CFG_LIBRARY, String.Empty).ToLower();
				if (String.IsNullOrEmpty(_projectComboBox.Text))
				{
					_projectComboBox.Text = PROJECT;
				}
				_nameTextBox.Text = Common.GetOptionalString(_action, Common.CFG_OBJECTNAME, String.Empty);
				_namespaceTextBox.Text = Common.GetOptionalString(_action, Common.CFG_NAMESPACE, String.Empty);
				// Position is set after project, name and namespace because its TextChanged
				// handler reads those three to show the readable position; the handler runs only
				// if the text actually changes.
				_positionTextBox.Text = Common.GetOptionalString(_action, Common.CFG_POSITION, String.Empty);
				_applicationComboBox.Text = Common.GetOptionalString(_action, Common.CFG_APPLICATION, ACTIVE_APPLICATION);
				if (_bAllowInstancePathSelection)
				{
					_instancePathTextBox.Text = Common.GetOptionalString(_action, Common.CFG_INSTANCEPATH, String.Empty);
					// The box is ticked exactly when a path is stored; UpdateControlStates below
					// also covers the case where Checked did not change and so raised no event.
					_instancePathCheckBox.Checked = !String.IsNullOrEmpty(_instancePathTextBox.Text);
				}

				UpdateControlStates();
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
		}

		#region ITestCaseConfiguratorPage Members

		public bool SaveAndValidate(out string stMessage, out Control failedControl)
		{
			// check whether all fields are specified
			if (String.IsNullOrEmpty(_projectComboBox.Text))
			{
				stMessage = Properties.Resources.ProjectRequired;
				failedControl = _projectComboBox;
				return false;
			}
			if (String.IsNullOrEmpty(_nameTextBox.Text))
			{
				stMessage = Properties.Resources.FullNameRequired;
				failedControl = _nameTextBox;
				return false;
			}
			if (String.IsNullOrEmpty(_namespaceTextBox.Text))
			{
				stMessage = Properties.Resources.NamespaceGuidRequired;
				failedControl = _namespaceTextBox;
				return false;
			}
			try
			{
				// Parsed only to check the format; a value such as "abc" throws and is reported as
				// invalid.
				new Guid(_namespaceTextBox.Text);
			}
			catch
			{
				stMessage = Properties.Resources.NamespaceGuidInvalid;
				failedControl = _namespaceTextBox;
				return false;
			}
			if (String.IsNullOrEmpty(_positionTextBox.Text))
			{
				stMessage = Properties.Resources.PositionRequired;
				failedControl = _positionTextBox;
				return false;
			}
			long lTest;
			// The position must be a 64-bit integer; "12a" or a number beyond the Int64 range
			// fails here.
			if (!Int64.TryParse(_positionTextBox.Text, out lTest))
			{
				stMessage = Properties.Resources.PositionInvalid;
				failedControl = _positionTextBox;
				return false;
			}
			if (String.IsNullOrEmpty(_applicationComboBox.Text))
			{
				stMessage = Properties.Resources.ApplicationRequired;
				failedControl = _applicationComboBox;
				return false;
			}
			// A path is required only when the option is shown and ticked.
			if (_bAllowInstancePathSelection && _instancePathCheckBox.Checked && String.IsNullOrEmpty(_instancePathTextBox.Text))
			{
				stMessage = Properties.Resources.InstancePathRequired;
				failedControl = _instancePathTextBox;
				return false;
			}

			// save fields
			if (_projectComboBox.Text == PROJECT)
			{
				Common.SetValue(_action, Common.CFG_LIBRARY, null);
			}
			else
			{
				Common.SetValue(_action, Common.CFG_LIBRARY, _projectComboBox.Text);
			}
			Common.SetValue(_action, Common.CFG_OBJECTNAME, _nameTextBox.Text);
			Common.SetValue(_action, Common.CFG_NAMESPACE, _namespaceTextBox.Text);
			Common.SetValue(_action, Common.CFG_POSITION, _positionTextBox.Text);
			if (_applicationComboBox.Text == ACTIVE_APPLICATION)
			{
				Common.SetValue(_action, Common.CFG_APPLICATION, null);
			}
			else
			{
				Common.SetValue(_action, Common.CFG_APPLICATION, _applicationComboBox.Text);
			}
			if (_bAllowInstancePathSelection)
			{
				if (_instancePathCheckBox.Checked)
				{
					Common.SetValue(_action, Common.CFG_INSTANCEPATH, _instancePathTextBox.Text);
				}
				else
				{
					// An unticked box clears any stored instance path.
					Common.SetValue(_action, Common.CFG_INSTANCEPATH, null);
				}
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

		#region Private helpers

		private void UpdateControlStates()
		{
			// instance path field
			_instancePathTextBox.Enabled = _instancePathCheckBox.Checked;
		}

		#endregion

		#region Event handlers

		private void _positionTextBox_TextChanged(object sender, EventArgs e)
		{
			// Starts with the unknown-position text, and the finally block writes whatever was
			// reached, so an early return or any exception leaves that text shown.
			string stReadablePosition = Properties.Resources.UnknownPosition;
			try
			{
				// -1 when there is no primary project; a negative handle from either path ends the
				// lookup.
				int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject != null?APEnvironment.Engine.Projects.PrimaryProject.Handle : -1;
				if (_projectComboBox.Text != PROJECT)
				{
					nProjHandle = Common.FindLibraryByName(_projectComboBox.Text);
				}
				if (nProjHandle < 0)
				{
					return;
				}

				// new Guid throws on an empty or malformed namespace; the empty catch swallows it
				// and the unknown text stays.
				Guid objectGuid = Common.FindObjectByName(nProjHandle, _nameTextBox.Text, new Guid(_namespaceTextBox.Text));
				if (objectGuid == Guid.Empty)
				{
					return;
				}

				// Int64.Parse throws on non-numeric text, which is likewise swallowed.
				stReadablePosition = APEnvironment.ObjectMgr.GetObjectToRead(nProjHandle, objectGuid).Object.GetPositionText(Int64.Parse(_positionTextBox.Text));
			}
			catch
			{
			}
			finally
			{
				_readablePositionTextBox.Text = stReadablePosition;
			}
		}

		private void _instancePathCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateControlStates();
		}

		private void _pickExistingBreakpoint_Click(object sender, EventArgs e)
		{
			PickExistingBreakpointDialog dlg = new PickExistingBreakpointDialog();
			if (dlg.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}

			IBP bp = dlg.SelectedBreakpoint;
			if (bp == null)
			{
				return;
			}

			// A breakpoint in the primary project maps to the placeholder and one in a library to
			// its Id; anything else empties the field, which SaveAndValidate then rejects.
			if (APEnvironment.Engine.Projects.PrimaryProject.Handle == bp.ProjectHandle)
			{
				_projectComboBox.Text = PROJECT;
			}
			else
			{
				IProject project = APEnvironment.Engine.Projects.GetProjectByHandle(bp.ProjectHandle);
				if (project != null && project.Library)
				{
					_projectComboBox.Text = project.Id;
				}
				else
				{
					_projectComboBox.Text = String.Empty;
				}
			}
			// If the object no longer exists, name and namespace are cleared, so validation forces
			// them to be entered again.
			if (APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ObjectGuid))
			{
				_nameTextBox.Text = APEnvironment.ObjectMgr.GetFullName(bp.ProjectHandle, bp.ObjectGuid);
				IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(bp.ProjectHandle, bp.ObjectGuid);
				_namespaceTextBox.Text = objectStub.Namespace.ToString();
			}
			else
			{
				_nameTextBox.Text = String.Empty;
				_namespaceTextBox.Text = String.Empty;
			}
			// This assignment raises TextChanged, which resolves the readable position from the
			// project, name and namespace set just above.
			_positionTextBox.Text = bp.Position.ToString(System.Globalization.NumberFormatInfo.InvariantInfo);
			// The application that is the primary project's active one maps to the placeholder; an
			// unknown application empties the field.
			if (APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication == bp.ApplicationGuid)
			{
				_applicationComboBox.Text = ACTIVE_APPLICATION;
			}
			else if (APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ApplicationGuid))
			{
				_applicationComboBox.Text = APEnvironment.ObjectMgr.GetFullName(bp.ProjectHandle, bp.ApplicationGuid);
			}
			else
			{
				_applicationComboBox.Text = String.Empty;
			}
			IBP6 bp6 = bp as IBP6;
			// A breakpoint exposing IBP6 with instance paths uses only the first one; otherwise
			// the single InstancePath is used if present.
			if (bp6 != null && bp6.InstancePaths != null && bp6.InstancePaths.Any())
			{
				_instancePathCheckBox.Checked = true;
				_instancePathTextBox.Text = bp6.InstancePaths.First();
			}
			else if (!String.IsNullOrEmpty(bp.InstancePath))
			{
				_instancePathCheckBox.Checked = true;
				_instancePathTextBox.Text = bp.InstancePath;
			}
			else
			{
				_instancePathCheckBox.Checked = false;
				_instancePathTextBox.Text = String.Empty;
			}
		}

		#endregion

	}
}
