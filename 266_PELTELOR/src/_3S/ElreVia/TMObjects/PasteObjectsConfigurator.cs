using PELTELOR.ElreVia.TMObjects.Utility_Controls;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMObjects
{
    /// <summary>
    /// Configuration page for a paste-objects step. It stores the expected error condition and the
    /// parent object path shown under the title "Parent Object:".
    /// </summary>
    internal class PasteObjectsConfigurator : ConfigurationPageBase
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private ErrorConditionsSelectionControl _errorConditions;
        private SelectObjectControl _selectParentControl;

        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Constructor (designer needs this constructor)
        /// </summary>
        public PasteObjectsConfigurator()
        {
            Initialize();
        }

        /// <summary>
        /// Constructs the configurator.
        /// </summary>
        /// <param name="action"></param>
        public PasteObjectsConfigurator(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
            : base(action)
        {
            Initialize();
        }

        /// <summary>
        /// Does necessary initializations.
        /// </summary>
        private void Initialize()
        {
            InitializeComponent();
            // Set after InitializeComponent, which starts with an empty key list. The choices come
            // from PasteObjectsTestcase.
            _errorConditions.PossibleErrorConditionKeys = PasteObjectsTestcase.Error_Reasons;
        }
        #endregion // Constructor
        #region ConfigurationPageBase overrides

        /// <summary>
        /// Returns the control.
        /// </summary>
        public override System.Windows.Forms.Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// This function is called from the framework to signal the configurator, that it has to restore
        /// all controls.
        /// </summary>
        public override void Reload()
        {
            _errorConditions.SelectedErrorCondition = this.ErrorReason;
            // The parent path is read from the "ObjectParent" entry through ParentObjectPath.
            _selectParentControl.ObjectPath = this.ParentObjectPath;
        }

        /// <summary>
        /// This function is called from the framework when the configuration page is to be left to signal 
        /// it to validate and, when validation was successful, to save its current settings.
        /// </summary>
        /// <param name="stMessage">Out: In cases validation or saving was not a success this must be set to an appropriate message. 
        /// If validation and saving are both OK, it must be set to null.</param>
        /// <param name="failedControl">Out: In cases validation or saving was not a success this must be set to the control that failed the validation. 
        /// If validation and saving are both OK, it must be set to null.</param>
        /// <returns>False if validation or saving fails, otherwise true.</returns>
        public override bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Both values are stored without validation, so an empty parent path is saved as well
            // and the method always returns true.
            this.ErrorReason = _errorConditions.SelectedErrorCondition;
            this.ParentObjectPath = _selectParentControl.ObjectPath;
            
            stMessage = null;
            failedControl = null;

            this.ErrorReason = _errorConditions.SelectedErrorCondition;

            // all OK
            return true;
        }
        #endregion // ConfigurationPageBase overrides

        #region Configuration file interface

        /// <summary>
        /// Gets or sets the parent object path member.
        /// </summary>
        private string ParentObjectPath
        {
            get
            {
                // The entry is named "ObjectParent", not after the property. A configuration that
                // holds the path under any other key reads as having no parent here.
                return GetConfigEntry("ObjectParent").Value;
            }
            set
            {
                GetConfigEntry("ObjectParent").Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the expected error reason member.
        /// </summary>
        private string ErrorReason
        {
            get
            {
                return GetConfigEntry("ErrorReason").Value;
            }
            set
            {
                GetConfigEntry("ErrorReason").Value = value;
            }
        }
        #endregion //Configuration file interface

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasteObjectsConfigurator));
            this._errorConditions = new ErrorConditionsSelectionControl();
            this._selectParentControl = new SelectObjectControl();
            this.SuspendLayout();
            // 
            // _errorConditions
            // 
            resources.ApplyResources(this._errorConditions, "_errorConditions");
            this._errorConditions.Name = "_errorConditions";
            this._errorConditions.PossibleErrorConditionKeys = new string[0];
            this._errorConditions.SelectedErrorCondition = "";
            // 
            // _selectParentControl
            // 
            resources.ApplyResources(this._selectParentControl, "_selectParentControl");
            this._selectParentControl.Name = "_selectParentControl";
            this._selectParentControl.ObjectPath = "";
            this._selectParentControl.Title = "Parent Object:";
            this._selectParentControl.UseObjectManagerPath = false;
            // 
            // PasteObjectsConfigurator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._selectParentControl);
            this.Controls.Add(this._errorConditions);
            this.Name = "PasteObjectsConfigurator";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion // Component Designer generated code
    }
}
