using PELTELOR.ElreVia.TMObjects.Utility_Controls;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace PELTELOR.ElreVia.TMObjects
{
	/// <summary>
	/// Configuration page for a cut-selected-objects step. Its only setting is the expected error
	/// condition.
	/// </summary>
	internal class CutObjectsConfigurator : ConfigurationPageBase
	{
        #region Fields

        private System.ComponentModel.IContainer components;
        private ErrorConditionsSelectionControl _errorConditions;

        #endregion // Fields

        #region Constructor
        /// <summary>
        /// Constructor (designer needs this constructor)
        /// </summary>
        public CutObjectsConfigurator()
        {
            Initialize();
        }

        /// <summary>
        /// Constructs the configurator.
        /// </summary>
        /// <param name="action"></param>
        public CutObjectsConfigurator(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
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
            // from CutSelectedObjectsTestcase, so the page offers that testcase's reasons.
            _errorConditions.PossibleErrorConditionKeys = CutSelectedObjectsTestcase.Error_Reasons;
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
            // Shows the stored reason. An empty or missing entry is handed to the control
            // unchanged.
            _errorConditions.SelectedErrorCondition = this.ErrorReason;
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
            stMessage = null;
            failedControl = null;

            // Saving always succeeds. The selected condition is written without any check.
            this.ErrorReason = _errorConditions.SelectedErrorCondition;

            // all OK
            return true;
        }
        #endregion // ConfigurationPageBase overrides

        #region Configuration file interface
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CutObjectsConfigurator));
            this._errorConditions = new ErrorConditionsSelectionControl();
            this.SuspendLayout();
            // 
            // _errorConditions
            // 
            resources.ApplyResources(this._errorConditions, "_errorConditions");
            this._errorConditions.Name = "_errorConditions";
            this._errorConditions.PossibleErrorConditionKeys = new string[0];
            this._errorConditions.SelectedErrorCondition = "";
            // 
            // CutObjectsConfigurator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._errorConditions);
            this.Name = "CutObjectsConfigurator";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }

        #endregion // Component Designer generated code
	}
}
