/*
 * A WinForms page that edits the settings of a test action for a new breakpoint: project or
 * library, object full name and namespace GUID, position, application, an optional instance path
 * and tasks, a hit-count condition, and the enable and temporary flags. Reload fills the project
 * and application drop-downs from the engine, then copies the action's stored values into the
 * controls. SaveAndValidate checks the controls in a fixed order and writes them back through
 * Common.SetValue only after every check passes. The pick button copies an existing breakpoint
 * into the controls, and each edit of the position text refreshes a read-only readable position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TestDrvDebugging.Properties;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    /// <summary>
    /// The host uses the ITestCaseConfiguratorPage members: Reload to show the action's values, and
    /// SaveAndValidate to check and store them.
    /// </summary>
    public class NewBreakpointConfiguratorPage : System.Windows.Forms.UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Drop-down placeholder for the primary project. SaveAndValidate stores it as a null
        /// library, and Reload shows it again when the stored library is empty.
        /// </summary>
        static readonly string PROJECT = "<Project>";
        /// <summary>
        /// Drop-down placeholder for the active application. It is stored as a null application and
        /// is Reload's default when no application is stored.
        /// </summary>
        static readonly string ACTIVE_APPLICATION = "<Active application>";

        private System.Windows.Forms.CheckBox _tasksCheckBox;
        private System.Windows.Forms.TextBox _tasksTextBox;
        private System.Windows.Forms.ComboBox _hitCountConditionComboBox;
        private System.Windows.Forms.TextBox _nameTextBox;
        private System.Windows.Forms.TextBox _namespaceTextBox;
        private System.Windows.Forms.TextBox _instancePathTextBox;
        private System.Windows.Forms.CheckBox _instancePathCheckBox;
        private System.Windows.Forms.ComboBox _projectComboBox;
        private System.Windows.Forms.ComboBox _applicationComboBox;
        private System.Windows.Forms.Button _pickExistingBreakpoint;
        private System.Windows.Forms.CheckBox _enableImmediatelyCheckBox;
        private System.Windows.Forms.TextBox _hitCountTextBox;
        private System.Windows.Forms.TextBox _readablePositionTextBox;
        private System.Windows.Forms.TextBox _positionTextBox;
        private System.Windows.Forms.CheckBox _temporaryCheckBox;

        /// <summary>
        /// The action whose configuration this page reads and writes. It stays null when the
        /// parameterless constructor is used.
        /// </summary>
        private ITestAction _action = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The hit-count drop-down holds the enum names as strings, so SelectedHitCountCondition
        /// can convert in both directions with Enum.Parse and ToString.
        /// </summary>
        public NewBreakpointConfiguratorPage()
        {
            InitializeComponent();
            foreach (string name in Enum.GetNames(typeof(HitCountCondition)))
                _hitCountConditionComboBox.Items.Add(name);
        }

        public NewBreakpointConfiguratorPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get { return Resources.NewBreakpoint; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            try
            {
                // The finally block restores the default cursor even if an engine or
                // object-manager call throws.
                Cursor = Cursors.WaitCursor;
                _projectComboBox.Items.Clear();
                _projectComboBox.Items.Add(PROJECT);
                // Only library projects are listed, by Id. The primary project is offered only as
                // the PROJECT placeholder.
                foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
                {
                    if (proj.Library)
                        _projectComboBox.Items.Add(proj.Id);
                }
                _applicationComboBox.Items.Clear();
                _applicationComboBox.Items.Add(ACTIVE_APPLICATION);
                IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
                if (primaryProject != null)
                {
                    // Lists the full name of each application object in the primary project and
                    // skips hidden ones. Without a primary project, only the placeholder remains.
                    foreach (Guid objectGuid in APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle))
                    {
                        IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle,
                            objectGuid);
                        if (typeof (ApplicationObject.IApplicationObject).IsAssignableFrom(objStub.ObjectType) &&
                            !typeof (IHiddenObject).IsAssignableFrom(objStub.ObjectType))
                            _applicationComboBox.Items.Add(APEnvironment.ObjectMgr.GetFullName(primaryProject.Handle,
                                objectGuid));
                    }
                }
                // The stored library is lowercased. An empty value falls back to PROJECT. The
                // combo accepts free text, so a value missing from the list is still shown.
                _projectComboBox.Text = Common.GetOptionalString(_action, Common.CFG_LIBRARY, "").ToLower();
                if (string.IsNullOrEmpty(_projectComboBox.Text))
                    _projectComboBox.Text = PROJECT;
                _nameTextBox.Text = Common.GetOptionalString(_action, Common.CFG_OBJECTNAME, "");
                _namespaceTextBox.Text = Common.GetOptionalString(_action, Common.CFG_NAMESPACE, "");
                // Position is set after project, name and namespace because its TextChanged
                // handler reads those three controls to build the readable position.
                _positionTextBox.Text = Common.GetOptionalString(_action, Common.CFG_POSITION, "");
                _applicationComboBox.Text = Common.GetOptionalString(_action, Common.CFG_APPLICATION, ACTIVE_APPLICATION);
                _instancePathTextBox.Text = Common.GetOptionalString(_action, Common.CFG_INSTANCEPATH, "");
                // The checkbox is derived from the text, so a stored empty instance path reads as
                // unchecked. Tasks on the next lines are handled the same way.
                _instancePathCheckBox.Checked = !string.IsNullOrEmpty(_instancePathTextBox.Text);
                _tasksTextBox.Text = Common.GetOptionalString(_action, Common.CFG_TASKS, "");
                _tasksCheckBox.Checked = !string.IsNullOrEmpty(_tasksTextBox.Text);
                // A missing hit-count condition means Ignore. The setter selects the drop-down
                // item that has the same name.
                SelectedHitCountCondition = (HitCountCondition) Common.GetOptionalEnumValue(_action,
                    Common.CFG_HITCOUNTCONDITION, typeof (HitCountCondition), HitCountCondition.Ignore);
                _hitCountTextBox.Text = Common.GetOptionalString(_action, Common.CFG_HITCOUNT, "");
                _enableImmediatelyCheckBox.Checked = Common.GetOptionalBool(_action, Common.CFG_ENABLEIMMEDIATELY, false);
                _temporaryCheckBox.Checked = Common.GetOptionalBool(_action, Common.CFG_TEMPORARY, false);
                // Setting Checked raises CheckedChanged only when the value actually changes, so
                // this final call keeps the enabled states correct even when no event fired.
                UpdateControlStates();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure returns its resource message and the control
        /// to focus. Nothing is written to the action unless every check passes.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            if (string.IsNullOrEmpty(_projectComboBox.Text))
            {
                stMessage = Resources.ProjectRequired;
                failedControl = _projectComboBox;
                return false;
            }
            if (string.IsNullOrEmpty(_nameTextBox.Text))
            {
                stMessage = Resources.FullNameRequired;
                failedControl = _nameTextBox;
                return false;
            }
            if (string.IsNullOrEmpty(_namespaceTextBox.Text))
            {
                stMessage = Resources.NamespaceGuidRequired;
                failedControl = _namespaceTextBox;
                return false;
            }
            try
            {
                // The Guid constructor throws on text that is not in a GUID format. Any exception
                // here is reported as an invalid namespace.
                new Guid(_namespaceTextBox.Text);
            }
            catch
            {
                stMessage = Resources.NamespaceGuidInvalid;
                failedControl = _namespaceTextBox;
                return false;
            }
            if (string.IsNullOrEmpty(_positionTextBox.Text))
            {
                stMessage = Resources.PositionRequired;
                failedControl = _positionTextBox;
                return false;
            }
            long pos;
            // The position must parse as a long with the current culture. For example, "120"
            // passes and "12a" fails.
            if (!long.TryParse(_positionTextBox.Text, out pos))
            {
                stMessage = Resources.PositionInvalid;
                failedControl = _positionTextBox;
                return false;
            }
            if (string.IsNullOrEmpty(_applicationComboBox.Text))
            {
                stMessage = Resources.ApplicationRequired;
                failedControl = _applicationComboBox;
                return false;
            }
            if (_instancePathCheckBox.Checked && string.IsNullOrEmpty(_instancePathTextBox.Text))
            {
                stMessage = Resources.InstancePathRequired;
                failedControl = _instancePathTextBox;
                return false;
            }
            if (_tasksCheckBox.Checked && string.IsNullOrEmpty(_tasksTextBox.Text))
            {
                stMessage = Resources.TasksRequired;
                failedControl = _tasksTextBox;
                return false;
            }
            // The hit count is checked only for a real condition and must parse as an int. With
            // Ignore, any text in the box is not checked.
            if (SelectedHitCountCondition != HitCountCondition.Ignore)
            {
                if (string.IsNullOrEmpty(_hitCountTextBox.Text))
                {
                    stMessage = Resources.HitCountRequired;
                    failedControl = _hitCountTextBox;
                    return false;
                }
                int hitCount;
                if (!int.TryParse(_hitCountTextBox.Text, out hitCount))
                {
                    stMessage = Resources.HitCountInvalid;
                    failedControl = _hitCountTextBox;
                    return false;
                }
            }
            // The PROJECT placeholder is stored as null. Any other combo text is stored as typed
            // or selected.
            if (_projectComboBox.Text == PROJECT)
                Common.SetValue(_action, Common.CFG_LIBRARY, null);
            else
                Common.SetValue(_action, Common.CFG_LIBRARY, _projectComboBox.Text);
            Common.SetValue(_action, Common.CFG_OBJECTNAME, _nameTextBox.Text);
            Common.SetValue(_action, Common.CFG_NAMESPACE, _namespaceTextBox.Text);
            Common.SetValue(_action, Common.CFG_POSITION, _positionTextBox.Text);
            // The ACTIVE_APPLICATION placeholder is likewise stored as null instead of its display
            // text.
            if (_applicationComboBox.Text == ACTIVE_APPLICATION)
                Common.SetValue(_action, Common.CFG_APPLICATION, null);
            else
                Common.SetValue(_action, Common.CFG_APPLICATION, _applicationComboBox.Text);
            // An unchecked instance path or tasks option clears the stored key, even if its text
            // box still holds text.
            if (_instancePathCheckBox.Checked)
                Common.SetValue(_action, Common.CFG_INSTANCEPATH, _instancePathTextBox.Text);
            else
                Common.SetValue(_action, Common.CFG_INSTANCEPATH, null);
            if (_tasksCheckBox.Checked)
                Common.SetValue(_action, Common.CFG_TASKS, _tasksTextBox.Text);
            else
                Common.SetValue(_action, Common.CFG_TASKS, null);
            // Ignore clears both the condition and the count, so no stale hit count stays in the
            // action.
            if (SelectedHitCountCondition == HitCountCondition.Ignore)
            {
                Common.SetValue(_action, Common.CFG_HITCOUNTCONDITION, null);
                Common.SetValue(_action, Common.CFG_HITCOUNT, null);
            }
            else
            {
                Common.SetValue(_action, Common.CFG_HITCOUNTCONDITION, SelectedHitCountCondition.ToString());
                Common.SetValue(_action, Common.CFG_HITCOUNT, _hitCountTextBox.Text);
            }
            // Flags are stored as the invariant strings "True" or "False".
            Common.SetValue(_action, Common.CFG_ENABLEIMMEDIATELY,
                _enableImmediatelyCheckBox.Checked.ToString(NumberFormatInfo.InvariantInfo));
            Common.SetValue(_action, Common.CFG_TEMPORARY, _temporaryCheckBox.Checked.ToString(NumberFormatInfo.InvariantInfo));
            stMessage = null;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        /// <summary>
        /// Keeps the dependent text boxes enabled only while their option is on. Reload and the
        /// three change handlers call it.
        /// </summary>
        private void UpdateControlStates()
        {
            _instancePathTextBox.Enabled = _instancePathCheckBox.Checked;
            _tasksTextBox.Enabled = _tasksCheckBox.Checked;
            _hitCountTextBox.Enabled = SelectedHitCountCondition != HitCountCondition.Ignore;
        }

        /// <summary>
        /// With no selection, SelectedItem is null and ToString throws. The catch then returns
        /// Ignore, and it also covers text that does not parse.
        /// </summary>
        private HitCountCondition SelectedHitCountCondition
        {
            get
            {
                try
                {
                    return
                        (HitCountCondition)
                            Enum.Parse(typeof (HitCountCondition), _hitCountConditionComboBox.SelectedItem.ToString());
                }
                catch
                {
                    return HitCountCondition.Ignore;
                }
            }
            // The item is matched by enum name. The drop-down contains every name, so any defined
            // value can be selected.
            set { _hitCountConditionComboBox.SelectedItem = value.ToString(); }
        }

        private void _instancePathCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        private void _tasksCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Wired to the hit-count condition combo's SelectedIndexChanged, not to a checkbox.
        /// </summary>
        private void _hitCountConditionCheckBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Copies the chosen breakpoint's settings into the controls without saving them. Fields
        /// the breakpoint cannot supply are cleared so that SaveAndValidate flags them.
        /// </summary>
        private void _pickExistingBreakpoint_Click(object sender, System.EventArgs e)
        {
            PickExistingBreakpointDialog dlg = new PickExistingBreakpointDialog();
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                IBP bp = dlg.SelectedBreakpoint;
                // The dialog can return OK without a selection, and in that case nothing changes.
                if (bp != null)
                {
                    // project/library
                    if (APEnvironment.Engine.Projects.PrimaryProject.Handle == bp.ProjectHandle)
                        _projectComboBox.Text = PROJECT;
                    else
                    {
                        // A breakpoint outside the primary project shows the library Id. If the
                        // project is not a known library, the field is blank and fails
                        // ProjectRequired on save.
                        IProject proj = APEnvironment.Engine.Projects.GetProjectByHandle(bp.ProjectHandle);
                        if (proj != null && proj.Library)
                            _projectComboBox.Text = proj.Id;
                        else
                            _projectComboBox.Text = string.Empty;
                    }
                    // full name
                    if (APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ObjectGuid))
                    {
                        // The object is looked up in the breakpoint's project. When it no longer
                        // exists, name and namespace are both cleared instead of keeping values
                        // from earlier.
                        _nameTextBox.Text = APEnvironment.ObjectMgr.GetFullName(bp.ProjectHandle, bp.ObjectGuid);
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(bp.ProjectHandle,
                            bp.ObjectGuid);
                        _namespaceTextBox.Text = stub.Namespace.ToString();
                    }
                    else
                    {
                        _nameTextBox.Text = string.Empty;
                        _namespaceTextBox.Text = string.Empty;
                    }
                    // position
                    _positionTextBox.Text = bp.Position.ToString(NumberFormatInfo.InvariantInfo);
                    // application
                    if (APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication == bp.ApplicationGuid)
                        _applicationComboBox.Text = ACTIVE_APPLICATION;
                    else if (APEnvironment.ObjectMgr.ExistsObject(bp.ProjectHandle, bp.ApplicationGuid))
                        _applicationComboBox.Text = APEnvironment.ObjectMgr.GetFullName(bp.ProjectHandle,
                            bp.ApplicationGuid);
                    else
                        _applicationComboBox.Text = string.Empty;
                    // instance path
                    IBP6 bp6 = bp as IBP6;
                    // When the breakpoint exposes a list of instance paths, only the first is
                    // shown. Otherwise the single InstancePath is used if it is not empty.
                    if (bp6 != null && bp6.InstancePaths != null && bp6.InstancePaths.Any())
                    {
                        _instancePathCheckBox.Checked = true;
                        _instancePathTextBox.Text = bp6.InstancePaths.First();
                    }
                    else if (!string.IsNullOrEmpty(bp.InstancePath))
                    {
                        _instancePathCheckBox.Checked = true;
                        _instancePathTextBox.Text = bp.InstancePath;
                    }
                    else
                    {
                        _instancePathCheckBox.Checked = false;
                        _instancePathTextBox.Text = string.Empty;
                    }
                    // tasks
                    if (bp.Tasks != null)
                    {
                        _tasksCheckBox.Checked = true;
                        // The task names are joined for display. For example, tasks "MainTask" and
                        // "Fast" become "MainTask; Fast".
                        _tasksTextBox.Text = string.Join("; ", bp.Tasks);
                    }
                    else
                    {
                        // A null task list turns the option off. An empty list still turns it on
                        // with empty text, which SaveAndValidate then rejects as TasksRequired.
                        _tasksCheckBox.Checked = false;
                        _tasksTextBox.Text = string.Empty;
                    }
                    // hit count condition
                    SelectedHitCountCondition = bp.HitCountCondition;
                    // With Ignore, the hit-count text box keeps its previous text, but that text
                    // is disabled and is not saved.
                    if (bp.HitCountCondition != HitCountCondition.Ignore)
                        _hitCountTextBox.Text = bp.HitCount.ToString(NumberFormatInfo.InvariantInfo);
                }
            }
        }

        /// <summary>
        /// Shows a readable form of the position. It starts as UnknownPosition, and each early
        /// return or exception leaves that text; the finally block always writes the result.
        /// </summary>
        private void _positionTextBox_TextChanged(object sender, System.EventArgs e)
        {
            string readablePosition = Resources.UnknownPosition;
            try
            {
                // The handle is -1 without a primary project. A library name replaces it with
                // Common.FindLibraryByName's result, and a negative handle stops the lookup.
                int projectHandle = APEnvironment.Engine.Projects.PrimaryProject != null
                    ? APEnvironment.Engine.Projects.PrimaryProject.Handle
                    : -1;
                if (_projectComboBox.Text != PROJECT)
                    projectHandle = Common.FindLibraryByName(_projectComboBox.Text);
                if (projectHandle < 0)
                    return;
                // A malformed namespace makes the Guid constructor throw, and an empty object GUID
                // means no match. Both cases keep the unknown text.
                Guid objectGuid = Common.FindObjectByName(projectHandle, _nameTextBox.Text,
                    new Guid(_namespaceTextBox.Text));
                if (objectGuid == Guid.Empty)
                    return;

                IObject obj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid).Object;
                // long.Parse throws on non-numeric position text, and the catch below absorbs it,
                // so typing never raises an error here.
                readablePosition = obj.GetPositionText(long.Parse(_positionTextBox.Text));
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                _readablePositionTextBox.Text = readablePosition;
            }
        }

        private void _temporaryCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // Temporary only disables the enable-immediately box. Its Checked value is left as it
            // is and is still saved.
            _enableImmediatelyCheckBox.Enabled = !_temporaryCheckBox.Checked;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on explicit disposal, not during
            // finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._hitCountTextBox = new System.Windows.Forms.TextBox();
            this._hitCountConditionComboBox = new System.Windows.Forms.ComboBox();
            this._tasksTextBox = new System.Windows.Forms.TextBox();
            this._tasksCheckBox = new System.Windows.Forms.CheckBox();
            this._readablePositionTextBox = new System.Windows.Forms.TextBox();
            this._positionTextBox = new System.Windows.Forms.TextBox();
            this._applicationComboBox = new System.Windows.Forms.ComboBox();
            this._projectComboBox = new System.Windows.Forms.ComboBox();
            this._instancePathCheckBox = new System.Windows.Forms.CheckBox();
            this._instancePathTextBox = new System.Windows.Forms.TextBox();
            this._namespaceTextBox = new System.Windows.Forms.TextBox();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._pickExistingBreakpoint = new System.Windows.Forms.Button();
            this._enableImmediatelyCheckBox = new System.Windows.Forms.CheckBox();
            this._temporaryCheckBox = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox groupBox3 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox groupBox2 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 48);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(54, 13);
            label1.TabIndex = 2;
            label1.Text = "Hit count:";
            // 
            // groupBox3
            // 
            groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            groupBox3.Controls.Add(this._hitCountTextBox);
            groupBox3.Controls.Add(label1);
            groupBox3.Controls.Add(this._hitCountConditionComboBox);
            groupBox3.Controls.Add(this._tasksTextBox);
            groupBox3.Controls.Add(this._tasksCheckBox);
            groupBox3.Location = new System.Drawing.Point(3, 222);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(312, 76);
            groupBox3.TabIndex = 2;
            groupBox3.TabStop = false;
            groupBox3.Text = "Condition:";
            // 
            // _hitCountTextBox
            // 
            this._hitCountTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._hitCountTextBox.Location = new System.Drawing.Point(196, 45);
            this._hitCountTextBox.Name = "_hitCountTextBox";
            this._hitCountTextBox.Size = new System.Drawing.Size(110, 21);
            this._hitCountTextBox.TabIndex = 4;
            // 
            // _hitCountConditionComboBox
            // 
            this._hitCountConditionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._hitCountConditionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._hitCountConditionComboBox.FormattingEnabled = true;
            this._hitCountConditionComboBox.Location = new System.Drawing.Point(72, 45);
            this._hitCountConditionComboBox.Name = "_hitCountConditionComboBox";
            this._hitCountConditionComboBox.Size = new System.Drawing.Size(118, 21);
            this._hitCountConditionComboBox.TabIndex = 3;
            this._hitCountConditionComboBox.SelectedIndexChanged += new System.EventHandler(this._hitCountConditionCheckBox_SelectedIndexChanged);
            // 
            // _tasksTextBox
            // 
            this._tasksTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tasksTextBox.Location = new System.Drawing.Point(72, 18);
            this._tasksTextBox.Name = "_tasksTextBox";
            this._tasksTextBox.Size = new System.Drawing.Size(234, 21);
            this._tasksTextBox.TabIndex = 1;
            // 
            // _tasksCheckBox
            // 
            this._tasksCheckBox.AutoSize = true;
            this._tasksCheckBox.Location = new System.Drawing.Point(9, 20);
            this._tasksCheckBox.Name = "_tasksCheckBox";
            this._tasksCheckBox.Size = new System.Drawing.Size(57, 17);
            this._tasksCheckBox.TabIndex = 0;
            this._tasksCheckBox.Text = "Tasks:";
            this._tasksCheckBox.UseVisualStyleBackColor = true;
            this._tasksCheckBox.CheckedChanged += new System.EventHandler(this._tasksCheckBox_CheckedChanged);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 50);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(56, 13);
            label2.TabIndex = 2;
            label2.Text = "Full name:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 77);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(94, 13);
            label3.TabIndex = 4;
            label3.Text = "Namespace GUID:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 23);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(45, 13);
            label4.TabIndex = 0;
            label4.Text = "Project:";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(6, 131);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(63, 13);
            label5.TabIndex = 9;
            label5.Text = "Application:";
            // 
            // groupBox2
            // 
            groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(this._readablePositionTextBox);
            groupBox2.Controls.Add(this._positionTextBox);
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(this._applicationComboBox);
            groupBox2.Controls.Add(label4);
            groupBox2.Controls.Add(this._projectComboBox);
            groupBox2.Controls.Add(this._instancePathCheckBox);
            groupBox2.Controls.Add(this._instancePathTextBox);
            groupBox2.Controls.Add(label3);
            groupBox2.Controls.Add(this._namespaceTextBox);
            groupBox2.Controls.Add(this._nameTextBox);
            groupBox2.Controls.Add(label2);
            groupBox2.Location = new System.Drawing.Point(3, 32);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(312, 184);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            groupBox2.Text = "Location:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 104);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(48, 13);
            label6.TabIndex = 6;
            label6.Text = "Position:";
            // 
            // _readablePositionTextBox
            // 
            this._readablePositionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._readablePositionTextBox.Location = new System.Drawing.Point(225, 101);
            this._readablePositionTextBox.Name = "_readablePositionTextBox";
            this._readablePositionTextBox.ReadOnly = true;
            this._readablePositionTextBox.Size = new System.Drawing.Size(81, 21);
            this._readablePositionTextBox.TabIndex = 8;
            // 
            // _positionTextBox
            // 
            this._positionTextBox.Location = new System.Drawing.Point(112, 101);
            this._positionTextBox.Name = "_positionTextBox";
            this._positionTextBox.Size = new System.Drawing.Size(107, 21);
            this._positionTextBox.TabIndex = 7;
            this._positionTextBox.TextChanged += new System.EventHandler(this._positionTextBox_TextChanged);
            // 
            // _applicationComboBox
            // 
            this._applicationComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._applicationComboBox.FormattingEnabled = true;
            this._applicationComboBox.Location = new System.Drawing.Point(112, 128);
            this._applicationComboBox.Name = "_applicationComboBox";
            this._applicationComboBox.Size = new System.Drawing.Size(194, 21);
            this._applicationComboBox.TabIndex = 10;
            // 
            // _projectComboBox
            // 
            this._projectComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._projectComboBox.FormattingEnabled = true;
            this._projectComboBox.Location = new System.Drawing.Point(112, 20);
            this._projectComboBox.Name = "_projectComboBox";
            this._projectComboBox.Size = new System.Drawing.Size(194, 21);
            this._projectComboBox.TabIndex = 1;
            // 
            // _instancePathCheckBox
            // 
            this._instancePathCheckBox.AutoSize = true;
            this._instancePathCheckBox.Location = new System.Drawing.Point(9, 157);
            this._instancePathCheckBox.Name = "_instancePathCheckBox";
            this._instancePathCheckBox.Size = new System.Drawing.Size(97, 17);
            this._instancePathCheckBox.TabIndex = 11;
            this._instancePathCheckBox.Text = "Instance path:";
            this._instancePathCheckBox.UseVisualStyleBackColor = true;
            this._instancePathCheckBox.CheckedChanged += new System.EventHandler(this._instancePathCheckBox_CheckedChanged);
            // 
            // _instancePathTextBox
            // 
            this._instancePathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._instancePathTextBox.Location = new System.Drawing.Point(112, 155);
            this._instancePathTextBox.Name = "_instancePathTextBox";
            this._instancePathTextBox.Size = new System.Drawing.Size(194, 21);
            this._instancePathTextBox.TabIndex = 12;
            // 
            // _namespaceTextBox
            // 
            this._namespaceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._namespaceTextBox.Location = new System.Drawing.Point(112, 74);
            this._namespaceTextBox.Name = "_namespaceTextBox";
            this._namespaceTextBox.Size = new System.Drawing.Size(194, 21);
            this._namespaceTextBox.TabIndex = 5;
            // 
            // _nameTextBox
            // 
            this._nameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._nameTextBox.Location = new System.Drawing.Point(112, 47);
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.Size = new System.Drawing.Size(194, 21);
            this._nameTextBox.TabIndex = 3;
            // 
            // _pickExistingBreakpoint
            // 
            this._pickExistingBreakpoint.AutoSize = true;
            this._pickExistingBreakpoint.Location = new System.Drawing.Point(3, 3);
            this._pickExistingBreakpoint.Name = "_pickExistingBreakpoint";
            this._pickExistingBreakpoint.Size = new System.Drawing.Size(150, 23);
            this._pickExistingBreakpoint.TabIndex = 0;
            this._pickExistingBreakpoint.Text = "Pick existing breakpoint...";
            this._pickExistingBreakpoint.UseVisualStyleBackColor = true;
            this._pickExistingBreakpoint.Click += new System.EventHandler(this._pickExistingBreakpoint_Click);
            // 
            // _enableImmediatelyCheckBox
            // 
            this._enableImmediatelyCheckBox.AutoSize = true;
            this._enableImmediatelyCheckBox.Location = new System.Drawing.Point(3, 304);
            this._enableImmediatelyCheckBox.Name = "_enableImmediatelyCheckBox";
            this._enableImmediatelyCheckBox.Size = new System.Drawing.Size(171, 17);
            this._enableImmediatelyCheckBox.TabIndex = 3;
            this._enableImmediatelyCheckBox.Text = "Enable breakpoint immediately";
            this._enableImmediatelyCheckBox.UseVisualStyleBackColor = true;
            // 
            // _temporaryCheckBox
            // 
            this._temporaryCheckBox.AutoSize = true;
            this._temporaryCheckBox.Location = new System.Drawing.Point(3, 327);
            this._temporaryCheckBox.Name = "_temporaryCheckBox";
            this._temporaryCheckBox.Size = new System.Drawing.Size(132, 17);
            this._temporaryCheckBox.TabIndex = 5;
            this._temporaryCheckBox.Text = "Temporary breakpoint";
            this._temporaryCheckBox.UseVisualStyleBackColor = true;
            this._temporaryCheckBox.CheckedChanged += new System.EventHandler(this._temporaryCheckBox_CheckedChanged);
            // 
            // NewBreakpointConfiguratorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(318, 350);
            this.Controls.Add(this._temporaryCheckBox);
            this.Controls.Add(this._enableImmediatelyCheckBox);
            this.Controls.Add(this._pickExistingBreakpoint);
            this.Controls.Add(groupBox3);
            this.Controls.Add(groupBox2);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "NewBreakpointConfiguratorPage";
            this.Size = new System.Drawing.Size(318, 350);
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
