using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    /// <summary>
    /// Parameterization dialog for the action to close the project in the TestDrvBase driver
    /// </summary>
    public class CloseProject : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Null when the parameterless constructor is used; Reload and SaveAndValidate pass it on
        /// to TMBaseHelper.CreateDataWrapper.
        /// </summary>
        private ITestAction _action;

        /// <summary>
        /// Creates the class CloseProject
        /// </summary>
        public CloseProject()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates an instance of the CloseProject class and receives the associated action. The configured configuration elements
        /// are displayed in the dialog.
        /// </summary>
        /// <param name="action">The configured action</param>
        public CloseProject(ITestAction action) : this()
        {
            _action = action;
        }

        /// <summary>
        /// Displayed name of Tab-Page in the configuration dialog for the action
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// Representation of the graphical user interface for this action
        /// </summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Re-reads the user interface and refreshes it from the action
        /// </summary>
        public void Reload()
        {
            ITestDataAccess access = TMBaseHelper.CreateDataWrapper(_action);
            // A step with no stored FailNoProject value starts checked, so by default the step
            // fails when no primary project is open.
            _failNoProjectCheckBox.Checked = access.ReadBool("FailNoProject", true);
        }

        /// <summary>
        /// Copies the contents in this user interface back in the action.
        /// If an error occurs, a user-readable message must be sent to the outside world
        /// </summary>
        /// <param name="stMessage">Returns the error message</param>
        /// <param name="failedControl">Returns the control that has caused the error.</param>
        /// <returns>True because the contents are always valid</returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            ITestDataAccess access = TMBaseHelper.CreateDataWrapper(_action);
            // Written unconditionally: a check box has no invalid state, so there is nothing to
            // validate first.
            access.UpdateBool("FailNoProject", _failNoProjectCheckBox.Checked);

            // No error can arise on this page, so both out values are null and the result is
            // always true.
            stMessage = null;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // This page handles no standard commands, and ExecuteStandardCommand ignores any it
            // receives.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        /// <summary>
        /// Clean up of resources being used
        /// </summary>
        /// <param name="disposing">True if the managed resources are to be deleted.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private CheckBox _failNoProjectCheckBox;

        /// <summary>
        /// Required method for designer support - do not change 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._failNoProjectCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _failNoProjectCheckBox
            // 
            this._failNoProjectCheckBox.AutoSize = true;
            this._failNoProjectCheckBox.Location = new System.Drawing.Point(4, 4);
            this._failNoProjectCheckBox.Name = "_failNoProjectCheckBox";
            this._failNoProjectCheckBox.Size = new System.Drawing.Size(173, 17);
            this._failNoProjectCheckBox.TabIndex = 0;
            this._failNoProjectCheckBox.Text = "Fail if no primary project is open";
            this._failNoProjectCheckBox.UseVisualStyleBackColor = true;
            // 
            // CloseProject
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._failNoProjectCheckBox);
            this.Name = "CloseProject";
            this.Size = new System.Drawing.Size(267, 269);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
