/*
 * Edits the settings of a test action that waits for a program to halt at a chosen statement,
 * using a WinForms page. Reload fills the project and application lists from the engine and copies
 * the action's stored values into the controls. SaveAndValidate checks the controls in a fixed
 * order and writes them back to the action only when every check passes, storing null for the
 * sentinel combo entries and for unchecked options. The pick button fills the same controls from
 * the current statement of the active application. Editing the position looks up a readable form
 * of it for display. The action given to the constructor is the state that both the load path and
 * the save path share.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvDebugging.Properties;

namespace PELTELOR.ElreVia.TestDrvDebugging
{
    public class CurrentStatementConfiguratorPage : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Sentinel first entry of the project combo, meaning the primary project; SaveAndValidate
        /// stores it as a null library value rather than as this text.
        /// </summary>
        private static readonly string PROJECT = "<Project>";
        /// <summary>
        /// Sentinel first entry of the application combo; selecting it stores null for the
        /// application setting, and Reload shows it when no application is stored.
        /// </summary>
        private static readonly string ACTIVE_APPLICATION = "<Active application>";

        /// <summary>
        /// Action whose configuration Reload reads and SaveAndValidate writes; only the
        /// parameterised constructor sets it, so the parameterless one leaves it null.
        /// </summary>
        private ITestAction _action;

        /// <summary>
        /// Disposed in Dispose only when it is non-null.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Read-only display that only _positionTextBox_TextChanged writes.
        /// </summary>
        private TextBox _readablePositionTextBox;
        private TextBox _positionTextBox;
        private ComboBox _projectComboBox;
        private CheckBox _instancePathCheckBox;
        private TextBox _instancePathTextBox;
        private Button _pickCurrentStatementButton;
        private TextBox _namespaceTextBox;
        private TextBox _nameTextBox;
        private TextBox _hitCountTextBox;
        private TextBox _taskTextBox;
        private CheckBox _taskCheckBox;
        private ComboBox _applicationComboBox;
        private CheckBox _hitCountCheckBox;
        private TextBox _timeoutTextBox;
        private GroupBox ApplicationState;
        private CheckBox _cbAppStateException;
        private CheckBox _cbAppStateBP;

        public CurrentStatementConfiguratorPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the action is
        /// stored.
        /// </summary>
        public CurrentStatementConfiguratorPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #region ITestCaseConfiguratorPage Member

        public string PageName
        {
            // Title of this page, read from the resources.
            get { return Resources.CurrentStatement; }
        }

        public Control Control
        {
            // The page hosts itself as its control.
            get { return this; }
        }

        /// <summary>
        /// Rebuilds both combo lists and then loads the action's values. Each list is cleared first
        /// so repeated calls do not duplicate entries. The finally block restores the cursor even
        /// if an engine call throws.
        /// </summary>
        public void Reload()
        {
            try
            {
                Cursor = Cursors.WaitCursor;

                _projectComboBox.Items.Clear();
                // The sentinel always comes first; after it only library projects are added, by
                // their Id.
                _projectComboBox.Items.Add(PROJECT);
                foreach (IProject project in APEnvironment.Engine.Projects.Projects)
                {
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
                    // Walks every object of the primary project and keeps application objects that
                    // are not hidden, listed by full name; with no primary project only the
                    // sentinel remains.
                    foreach (Guid guid in APEnvironment.ObjectMgr.GetAllObjects(primaryProject.Handle))
                    {
                        IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, guid);
                        Type moType = mo.ObjectType;
                        if (typeof(IApplicationObject).IsAssignableFrom(moType) && !typeof(IHiddenObject).IsAssignableFrom(moType))
                        {
                            _applicationComboBox.Items.Add(APEnvironment.ObjectMgr.GetFullName(primaryProject.Handle, guid));
                        }
                    }
                }
                // The stored library is lowercased for display; a missing or empty value falls
                // back to the sentinel.
                _projectComboBox.Text = Common.GetOptionalString(_action, Common.CFG_LIBRARY, string.Empty).ToLower();
                if (string.IsNullOrEmpty(_projectComboBox.Text))
                    _projectComboBox.Text = PROJECT;
                _nameTextBox.Text = Common.GetOptionalString(_action, Common.CFG_OBJECTNAME, string.Empty);
                _namespaceTextBox.Text = Common.GetOptionalString(_action, Common.CFG_NAMESPACE, string.Empty);
                // Setting this text fires _positionTextBox_TextChanged, which reads the project,
                // name and namespace controls, so those must be filled on the lines above first.
                _positionTextBox.Text = Common.GetOptionalString(_action, Common.CFG_POSITION, string.Empty);
                // A missing application setting shows the sentinel, which matches the null that
                // SaveAndValidate stores for it.
                _applicationComboBox.Text = Common.GetOptionalString(_action, Common.CFG_APPLICATION, ACTIVE_APPLICATION);
                _instancePathTextBox.Text = Common.GetOptionalString(_action, Common.CFG_INSTANCEPATH, string.Empty);
                // Each optional field's checkbox is checked exactly when a non-empty value was
                // stored, e.g. a stored task "T1" checks the task box.
                _instancePathCheckBox.Checked = string.IsNullOrEmpty(_instancePathTextBox.Text) == false;
                _taskTextBox.Text = Common.GetOptionalString(_action, Common.CFG_TASK, string.Empty);
                _taskCheckBox.Checked = string.IsNullOrEmpty(_taskTextBox.Text) == false;
                _hitCountTextBox.Text = Common.GetOptionalString(_action, Common.CFG_HITCOUNT, string.Empty);
                _hitCountCheckBox.Checked = string.IsNullOrEmpty(_hitCountTextBox.Text) == false;
                // Defaults to 5000 when no timeout is stored; the label next to the box gives the
                // unit as milliseconds.
                _timeoutTextBox.Text = Common.GetOptionalString(_action, Common.CFG_TIMEOUT, "5000");
                // Falls back to the config string "breakpoint", so an action without stored states
                // starts with that expectation.
                ExpectedApplicationStates expectedStates =
                    ExpectedApplicationStates.FromConfigString(
                        Common.GetOptionalString(_action, Common.CFG_APPLICATIONSTATES, "breakpoint"));
                _cbAppStateBP.Checked = expectedStates.HaltOnBreakpoint;
                _cbAppStateException.Checked = expectedStates.Exception;
                // Called explicitly because CheckedChanged fires only when Checked actually
                // changes, so without this call the enabled states could stay out of step with the
                // loaded values.
                UpdateControlStates();
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, returning its resource
        /// message and the control that should get focus. Nothing is written to the action unless
        /// every check passes. On success both outputs are null and the result is true.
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
                // Only the constructor's format check matters: any exception means an invalid
                // GUID, and the parsed value is discarded.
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
            long lPosition;
            // Position must parse as a long, e.g. "1234" passes and "12a" fails;
            // _positionTextBox_TextChanged parses it the same way for GetPositionText.
            if (long.TryParse(_positionTextBox.Text, out lPosition) == false)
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
            // Instance path and task are required only while their checkbox is checked; with the
            // box unchecked any text is ignored.
            if (_instancePathCheckBox.Checked
                && string.IsNullOrEmpty(_instancePathTextBox.Text))
            {
                stMessage = Resources.InstancePathRequired;
                failedControl = _instancePathTextBox;
                return false;
            }
            if (_taskCheckBox.Checked
                && string.IsNullOrEmpty(_taskTextBox.Text))
            {
                stMessage = Resources.TaskRequired;
                failedControl = _taskTextBox;
                return false;
            }
            // A checked hit count must be non-empty and fit an int, e.g. "3" passes but
            // "3000000000" fails because it exceeds the int range.
            if (_hitCountCheckBox.Checked)
            {
                if (string.IsNullOrEmpty(_hitCountTextBox.Text))
                {
                    stMessage = Resources.HitCountRequired;
                    failedControl = _hitCountTextBox;
                    return false;
                }
                int iHitCount;
                if (int.TryParse(_hitCountTextBox.Text, out iHitCount) == false)
                {
                    stMessage = Resources.HitCountInvalid;
                    failedControl = _hitCountTextBox;
                    return false;
                }
            }
            // The sentinel maps to null so no library is stored; any other combo text is stored as
            // typed.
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
            // Same sentinel-to-null mapping as the project, so Reload shows the sentinel again
            // next time.
            if (_applicationComboBox.Text == ACTIVE_APPLICATION)
            {
                Common.SetValue(_action, Common.CFG_APPLICATION, null);
            }
            else
            {
                Common.SetValue(_action, Common.CFG_APPLICATION, _applicationComboBox.Text);
            }
            // Unchecked optional fields store null, so the next Reload finds no value and leaves
            // the checkbox unchecked.
            if (_instancePathCheckBox.Checked)
            {
                Common.SetValue(_action, Common.CFG_INSTANCEPATH, _instancePathTextBox.Text);
            }
            else
            {
                Common.SetValue(_action, Common.CFG_INSTANCEPATH, null);
            }
            if (_taskCheckBox.Checked)
            {
                Common.SetValue(_action, Common.CFG_TASK, _taskTextBox.Text);
            }
            else
            {
                Common.SetValue(_action, Common.CFG_TASK, null);
            }
            if (_hitCountCheckBox.Checked)
            {
                Common.SetValue(_action, Common.CFG_HITCOUNT, _hitCountTextBox.Text);
            }
            else
            {
                Common.SetValue(_action, Common.CFG_HITCOUNT, null);
            }
            Common.SetValue(_action, Common.CFG_TIMEOUT, _timeoutTextBox.Text);
            // A fresh states object is built from the two checkboxes and serialised, replacing
            // whatever string was stored before.
            ExpectedApplicationStates states = new ExpectedApplicationStates();
            states.HaltOnBreakpoint = _cbAppStateBP.Checked;
            states.Exception = _cbAppStateException.Checked;
            Common.SetValue(_action, Common.CFG_APPLICATIONSTATES, states.ToConfigString());
            stMessage = null;
            failedControl = null;
            return true;
        }

        /// <summary>
        /// Offers no standard commands; ExecuteStandardCommand accordingly does nothing.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion

        #region Local Code

        /// <summary>
        /// Each optional text box can be edited only while its checkbox is checked.
        /// </summary>
        private void UpdateControlStates()
        {
            _instancePathTextBox.Enabled = _instancePathCheckBox.Checked;
            _taskTextBox.Enabled = _taskCheckBox.Checked;
            _hitCountTextBox.Enabled = _hitCountCheckBox.Checked;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Recomputes the readable position on each edit. It starts from the unknown-position text;
        /// an early return or an exception leaves that text in place, and the finally block always
        /// writes the result.
        /// </summary>
        private void _positionTextBox_TextChanged(object sender, EventArgs e)
        {
            string sReadablePosition = Resources.UnknownPosition;
            try
            {
                // Uses the primary project's handle, or -1 when there is none. A library selection
                // replaces it with the lookup result, and any negative handle ends the lookup.
                int iProject = APEnvironment.Engine.Projects.PrimaryProject != null
                    ? APEnvironment.Engine.Projects.PrimaryProject.Handle
                    : -1;
                if (_projectComboBox.Text != PROJECT)
                {
                    iProject = Common.FindLibraryByName(_projectComboBox.Text);
                }
                if (iProject < 0)
                    return;
                // An empty or malformed namespace makes the Guid constructor throw, which the
                // catch absorbs; Guid.Empty as the result means no object was found.
                Guid guid = Common.FindObjectByName(iProject, _nameTextBox.Text, new Guid(_namespaceTextBox.Text));
                if (guid == Guid.Empty)
                    return;
                // long.Parse throws on non-numeric text, e.g. "12a", and that case also ends in
                // the unknown-position text.
                sReadablePosition = APEnvironment.ObjectMgr.GetObjectToRead(iProject, guid).Object.GetPositionText(long.Parse(_positionTextBox.Text));
            }
            catch
            {//if some part of calculating sReadablePosition fails, then the default text is written to the TextBox
            }
            finally
            {
                _readablePositionTextBox.Text = sReadablePosition;
            }
        }

        /// <summary>
        /// Keeps the instance path box's enabled state in step with its checkbox.
        /// </summary>
        private void _instancePathCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Keeps the task box's enabled state in step with its checkbox.
        /// </summary>
        private void _taskCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Keeps the hit count box's enabled state in step with its checkbox.
        /// </summary>
        private void _hitCountCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        /// <summary>
        /// Asks the breakpoint manager for the statement at which the active application currently
        /// stands and copies it into the controls. A false result and any exception both show the
        /// same error and leave the controls unchanged from that point on.
        /// </summary>
        private void _pickCurrentStatementButton_Click(object sender, EventArgs e)
        {
            try
            {
                Int32 proj;
                Guid obj;
                Int64 pos;
                Int32 handle;
                String comppath;
                String taskname;
                Int32 hitCount;
                //get the current statement
                if (Common.BPMgr.GetCurrentStatement(APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication, out proj, out obj, out pos, out handle, out comppath, out taskname, out hitCount))
                {
                    //check the project, set ProjectComboBox
                    if (APEnvironment.Engine.Projects.PrimaryProject.Handle == proj)
                    {
                        // The statement's project handle maps to the sentinel for the primary
                        // project and to the Id for a library; any other project blanks the combo,
                        // so SaveAndValidate then fails with ProjectRequired.
                        _projectComboBox.Text = PROJECT;
                    }
                    else
                    {
                        IProject iProj = APEnvironment.Engine.Projects.GetProjectByHandle(proj);
                        if (iProj != null && iProj.Library)
                        {
                            _projectComboBox.Text = iProj.Id;
                        }
                        else
                        {
                            _projectComboBox.Text = String.Empty;
                        }
                    }
                    //write _nameTextBox and _namespaceTextBox
                    if (APEnvironment.ObjectMgr.ExistsObject(proj, obj))
                    {
                        // Name and namespace come from the object that holds the statement; if
                        // that object does not exist both boxes are blanked.
                        _nameTextBox.Text = APEnvironment.ObjectMgr.GetFullName(proj, obj);
                        IMetaObjectStub moStub = APEnvironment.ObjectMgr.GetMetaObjectStub(proj, obj);
                        _namespaceTextBox.Text = moStub.Namespace.ToString();
                    }
                    else
                    {
                        _nameTextBox.Text = String.Empty;
                        _namespaceTextBox.Text = String.Empty;
                    }
                    //write _positionTextBox
                    _positionTextBox.Text = pos.ToString(NumberFormatInfo.InvariantInfo);
                    //write _applicationComboBox
                    if (APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication == APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication)
                    {
                        _applicationComboBox.Text = ACTIVE_APPLICATION;
                    }
                    else if (APEnvironment.ObjectMgr.ExistsObject(proj, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication))
                    {
                        _applicationComboBox.Text = APEnvironment.ObjectMgr.GetFullName(proj, APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication);
                    }
                    else
                    {
                        _applicationComboBox.Text = string.Empty;
                    }
                    //write _instancePathTextBox
                    if (String.IsNullOrEmpty(comppath) == false)
                    {
                        // The checkbox and the text are set together so the enabled state and the
                        // content stay consistent with what SaveAndValidate expects.
                        _instancePathCheckBox.Checked = true;
                        _instancePathTextBox.Text = comppath;
                    }
                    else
                    {
                        _instancePathCheckBox.Checked = false;
                        _instancePathTextBox.Text = String.Empty;
                    }
                    //write _taskTextBox
                    if (String.IsNullOrEmpty(taskname) == false)
                    {
                        // Same pattern as the instance path: a task name checks the box, and an
                        // empty one clears both.
                        _taskCheckBox.Checked = true;
                        _taskTextBox.Text = taskname;
                    }
                    else
                    {
                        _taskCheckBox.Checked = false;
                        _taskTextBox.Text = String.Empty;
                    }
                    //write _hitCountTextBox
                    _hitCountTextBox.Text = hitCount.ToString(NumberFormatInfo.InvariantInfo);
                }
                else
                {
                    // Reached when no current statement is available from the breakpoint manager.
                    APEnvironment.Engine.MessageService.Error(Resources.CannotPickCurrentStatement);
                }
            }
            catch (System.Exception)
            {
                // Any exception ends here too, e.g. a null primary project makes the property
                // access above throw.
                APEnvironment.Engine.MessageService.Error(Resources.CannotPickCurrentStatement);
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Releases the component container when disposing, then lets the base class release the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers: TextChanged on the position box,
        /// CheckedChanged on the three option checkboxes and Click on the pick button.
        /// </summary>
        private void InitializeComponent()
        {
            this._timeoutTextBox = new System.Windows.Forms.TextBox();
            this._hitCountCheckBox = new System.Windows.Forms.CheckBox();
            this._hitCountTextBox = new System.Windows.Forms.TextBox();
            this._applicationComboBox = new System.Windows.Forms.ComboBox();
            this._taskCheckBox = new System.Windows.Forms.CheckBox();
            this._taskTextBox = new System.Windows.Forms.TextBox();
            this._readablePositionTextBox = new System.Windows.Forms.TextBox();
            this._positionTextBox = new System.Windows.Forms.TextBox();
            this._projectComboBox = new System.Windows.Forms.ComboBox();
            this._instancePathCheckBox = new System.Windows.Forms.CheckBox();
            this._instancePathTextBox = new System.Windows.Forms.TextBox();
            this._namespaceTextBox = new System.Windows.Forms.TextBox();
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._pickCurrentStatementButton = new System.Windows.Forms.Button();
            this.ApplicationState = new System.Windows.Forms.GroupBox();
            this._cbAppStateException = new System.Windows.Forms.CheckBox();
            this._cbAppStateBP = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.GroupBox groupBox3 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label label7 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label6 = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox groupBox2 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label label5 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label4 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label();
            groupBox3.SuspendLayout();
            groupBox2.SuspendLayout();
            this.ApplicationState.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox3
            // 
            groupBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox3.Controls.Add(label7);
            groupBox3.Controls.Add(this._timeoutTextBox);
            groupBox3.Controls.Add(label1);
            groupBox3.Location = new System.Drawing.Point(3, 332);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new System.Drawing.Size(394, 53);
            groupBox3.TabIndex = 6;
            groupBox3.TabStop = false;
            groupBox3.Text = "Timeout:";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(232, 23);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(62, 13);
            label7.TabIndex = 2;
            label7.Text = "milliseconds";
            // 
            // _timeoutTextBox
            // 
            this._timeoutTextBox.Location = new System.Drawing.Point(170, 20);
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Size = new System.Drawing.Size(56, 21);
            this._timeoutTextBox.TabIndex = 1;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 23);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(158, 13);
            label1.TabIndex = 0;
            label1.Text = "Breakpoint halt expected within";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(6, 131);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(48, 13);
            label6.TabIndex = 6;
            label6.Text = "Position:";
            // 
            // groupBox2
            // 
            groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox2.Controls.Add(this._hitCountCheckBox);
            groupBox2.Controls.Add(this._hitCountTextBox);
            groupBox2.Controls.Add(label5);
            groupBox2.Controls.Add(this._applicationComboBox);
            groupBox2.Controls.Add(label6);
            groupBox2.Controls.Add(this._taskCheckBox);
            groupBox2.Controls.Add(this._taskTextBox);
            groupBox2.Controls.Add(this._readablePositionTextBox);
            groupBox2.Controls.Add(this._positionTextBox);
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
            groupBox2.Size = new System.Drawing.Size(394, 241);
            groupBox2.TabIndex = 5;
            groupBox2.TabStop = false;
            groupBox2.Text = "Location:";
            // 
            // _hitCountCheckBox
            // 
            this._hitCountCheckBox.AutoSize = true;
            this._hitCountCheckBox.Location = new System.Drawing.Point(9, 211);
            this._hitCountCheckBox.Name = "_hitCountCheckBox";
            this._hitCountCheckBox.Size = new System.Drawing.Size(73, 17);
            this._hitCountCheckBox.TabIndex = 15;
            this._hitCountCheckBox.Text = "Hit count:";
            this._hitCountCheckBox.UseVisualStyleBackColor = true;
            this._hitCountCheckBox.CheckedChanged += new System.EventHandler(this._hitCountCheckBox_CheckedChanged);
            // 
            // _hitCountTextBox
            // 
            this._hitCountTextBox.Location = new System.Drawing.Point(112, 209);
            this._hitCountTextBox.Name = "_hitCountTextBox";
            this._hitCountTextBox.Size = new System.Drawing.Size(110, 21);
            this._hitCountTextBox.TabIndex = 4;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(6, 23);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(63, 13);
            label5.TabIndex = 13;
            label5.Text = "Application:";
            // 
            // _applicationComboBox
            // 
            this._applicationComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._applicationComboBox.FormattingEnabled = true;
            this._applicationComboBox.Location = new System.Drawing.Point(112, 20);
            this._applicationComboBox.Name = "_applicationComboBox";
            this._applicationComboBox.Size = new System.Drawing.Size(276, 21);
            this._applicationComboBox.TabIndex = 14;
            // 
            // _taskCheckBox
            // 
            this._taskCheckBox.AutoSize = true;
            this._taskCheckBox.Location = new System.Drawing.Point(9, 184);
            this._taskCheckBox.Name = "_taskCheckBox";
            this._taskCheckBox.Size = new System.Drawing.Size(52, 17);
            this._taskCheckBox.TabIndex = 0;
            this._taskCheckBox.Text = "Task:";
            this._taskCheckBox.UseVisualStyleBackColor = true;
            this._taskCheckBox.CheckedChanged += new System.EventHandler(this._taskCheckBox_CheckedChanged);
            // 
            // _taskTextBox
            // 
            this._taskTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._taskTextBox.Location = new System.Drawing.Point(112, 182);
            this._taskTextBox.Name = "_taskTextBox";
            this._taskTextBox.Size = new System.Drawing.Size(276, 21);
            this._taskTextBox.TabIndex = 1;
            // 
            // _readablePositionTextBox
            // 
            this._readablePositionTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._readablePositionTextBox.Location = new System.Drawing.Point(225, 128);
            this._readablePositionTextBox.Name = "_readablePositionTextBox";
            this._readablePositionTextBox.ReadOnly = true;
            this._readablePositionTextBox.Size = new System.Drawing.Size(163, 21);
            this._readablePositionTextBox.TabIndex = 8;
            // 
            // _positionTextBox
            // 
            this._positionTextBox.Location = new System.Drawing.Point(112, 128);
            this._positionTextBox.Name = "_positionTextBox";
            this._positionTextBox.Size = new System.Drawing.Size(107, 21);
            this._positionTextBox.TabIndex = 7;
            this._positionTextBox.TextChanged += new System.EventHandler(this._positionTextBox_TextChanged);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(6, 50);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(45, 13);
            label4.TabIndex = 0;
            label4.Text = "Project:";
            // 
            // _projectComboBox
            // 
            this._projectComboBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._projectComboBox.FormattingEnabled = true;
            this._projectComboBox.Location = new System.Drawing.Point(112, 47);
            this._projectComboBox.Name = "_projectComboBox";
            this._projectComboBox.Size = new System.Drawing.Size(276, 21);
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
            this._instancePathTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._instancePathTextBox.Location = new System.Drawing.Point(112, 155);
            this._instancePathTextBox.Name = "_instancePathTextBox";
            this._instancePathTextBox.Size = new System.Drawing.Size(276, 21);
            this._instancePathTextBox.TabIndex = 12;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(6, 104);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(94, 13);
            label3.TabIndex = 4;
            label3.Text = "Namespace GUID:";
            // 
            // _namespaceTextBox
            // 
            this._namespaceTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._namespaceTextBox.Location = new System.Drawing.Point(112, 101);
            this._namespaceTextBox.Name = "_namespaceTextBox";
            this._namespaceTextBox.Size = new System.Drawing.Size(276, 21);
            this._namespaceTextBox.TabIndex = 5;
            // 
            // _nameTextBox
            // 
            this._nameTextBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._nameTextBox.Location = new System.Drawing.Point(112, 74);
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.Size = new System.Drawing.Size(276, 21);
            this._nameTextBox.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(6, 77);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(56, 13);
            label2.TabIndex = 2;
            label2.Text = "Full name:";
            // 
            // _pickCurrentStatementButton
            // 
            this._pickCurrentStatementButton.AutoSize = true;
            this._pickCurrentStatementButton.Location = new System.Drawing.Point(3, 3);
            this._pickCurrentStatementButton.Name = "_pickCurrentStatementButton";
            this._pickCurrentStatementButton.Size = new System.Drawing.Size(150, 23);
            this._pickCurrentStatementButton.TabIndex = 4;
            this._pickCurrentStatementButton.Text = "Pick current statement";
            this._pickCurrentStatementButton.UseVisualStyleBackColor = true;
            this._pickCurrentStatementButton.Click += new System.EventHandler(this._pickCurrentStatementButton_Click);
            // 
            // ApplicationState
            // 
            this.ApplicationState.Controls.Add(this._cbAppStateException);
            this.ApplicationState.Controls.Add(this._cbAppStateBP);
            this.ApplicationState.Location = new System.Drawing.Point(3, 279);
            this.ApplicationState.Name = "ApplicationState";
            this.ApplicationState.Size = new System.Drawing.Size(394, 47);
            this.ApplicationState.TabIndex = 7;
            this.ApplicationState.TabStop = false;
            this.ApplicationState.Text = "Application State";
            // 
            // _cbAppStateException
            // 
            this._cbAppStateException.AutoSize = true;
            this._cbAppStateException.Location = new System.Drawing.Point(141, 21);
            this._cbAppStateException.Name = "_cbAppStateException";
            this._cbAppStateException.Size = new System.Drawing.Size(73, 17);
            this._cbAppStateException.TabIndex = 1;
            this._cbAppStateException.Text = "Exception";
            this._cbAppStateException.UseVisualStyleBackColor = true;
            // 
            // _cbAppStateBP
            // 
            this._cbAppStateBP.AutoSize = true;
            this._cbAppStateBP.Location = new System.Drawing.Point(9, 21);
            this._cbAppStateBP.Name = "_cbAppStateBP";
            this._cbAppStateBP.Size = new System.Drawing.Size(126, 17);
            this._cbAppStateBP.TabIndex = 0;
            this._cbAppStateBP.Text = "Halted on Breakpoint";
            this._cbAppStateBP.UseVisualStyleBackColor = true;
            // 
            // CurrentStatementConfiguratorPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.ApplicationState);
            this.Controls.Add(this._pickCurrentStatementButton);
            this.Controls.Add(groupBox3);
            this.Controls.Add(groupBox2);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CurrentStatementConfiguratorPage";
            this.Size = new System.Drawing.Size(400, 392);
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            this.ApplicationState.ResumeLayout(false);
            this.ApplicationState.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
