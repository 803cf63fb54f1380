using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TMObjects.Utility_Controls;
using System.ComponentModel;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMObjects 
{
    /// <summary>
    /// Configurator for RenameObjectTestcase.
    /// </summary>
    internal class RenameObjectConfigurator : ConfigurationPageBase 
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _tbNewName;
        private PELTELOR.ElreVia.TMObjects.Utility_Controls.SelectObjectControl _selectObject;
        private PELTELOR.ElreVia.TMObjects.Utility_Controls.ErrorConditionsSelectionControl _errorConditions;
        private IContainer components;
        private CheckBox _respectCanRenameCheckBox;

        /// <summary>
        /// Custom "serialization" constructor. It must have exactly this signature.
        /// </summary>
        internal RenameObjectConfigurator()
        {
            Initialize();
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="action">The action</param>
        internal RenameObjectConfigurator(ITestAction action) : base(action) 
        {
            Initialize();
        }

        /// <summary>
        /// Initialization of instance.
        /// </summary>
        private void Initialize()
        {
            InitializeComponent();
            // Must follow InitializeComponent: the designer code creates this control and sets its
            // keys to an empty array, which would otherwise replace this list.
            _errorConditions.PossibleErrorConditionKeys = RenameObjectTestcase.Error_Reasons;  
        }

        /// <summary>
        /// Reloads the page. This is called when changing Active to On
        /// or when activating the page.
        /// </summary>
        public override void Reload() 
        {
            _selectObject.ObjectPath = ObjectToRename;
            _tbNewName.Text = NewObjectName;
            _errorConditions.SelectedErrorCondition = ErrorReason;
            // The designer checks this box, but Reload always overwrites it from the
            // configuration, where a missing entry means unchecked.
            _respectCanRenameCheckBox.Checked = RespectCanRename;
        }

        /// <summary>
        /// Saves and validates data.
        /// The implementation must call methods to input the data. Method is called if the
        /// action becomes inactive, or if all pages of the configurator shall be saved.
        /// The implementation must set stMessage to null and failed control to null if there
        /// are no errors. Otherwise the corresponding error messages shall be assigned.
        /// </summary>
        /// <returns>true if everything is okay</returns>
        public override bool SaveAndValidate(out string stMessage, out System.Windows.Forms.Control failedControl) 
        {
            // The object path is checked before the name, so when both are missing only the object
            // error is reported.
            if (_selectObject.ObjectPath == String.Empty) 
            {
                stMessage = Strings.ObjectSelectionNecessaryError;
                failedControl = _selectObject.PathControl;
                return false;
            }

            // A name of only whitespace is rejected, but the text is stored below untrimmed, e.g.
            // " Motor " is saved with its spaces.
            if (_tbNewName.Text.Trim() == String.Empty) 
            {
                stMessage = Strings.NameNecessaryError;
                failedControl = _tbNewName;
                return false;
            }

            // Nothing is written to the configuration until both checks pass, so a failed
            // validation leaves the stored values unchanged.
            stMessage = null;
            failedControl = null;

            ObjectToRename = _selectObject.ObjectPath;
            NewObjectName = _tbNewName.Text;
            ErrorReason = _errorConditions.SelectedErrorCondition;
            RespectCanRename = _respectCanRenameCheckBox.Checked;

            return true;
        }

        /// <summary>
        /// Returns the control to show in the configuration tab control.
        /// </summary>
        /// <returns>The control</returns>
        public override System.Windows.Forms.Control Control 
        {
            get 
            {
                // The page is its own control in the tab.
                return this;
            }
        }

        /// <summary>
        /// Gets or sets the object to rename
        /// </summary>
        private string ObjectToRename 
        {
            get 
            {
                // Each property reads and writes the action's configuration directly, so Reload
                // and SaveAndValidate hold no state of their own.
                return GetConfigEntry("ObjectPath").Value;
            }
            set 
            {
                GetConfigEntry("ObjectPath").Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the new name
        /// </summary>
        private string NewObjectName 
        {
            get 
            {
                return GetConfigEntry("NewObjectName").Value;
            }
            set 
            {
                GetConfigEntry("NewObjectName").Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the expected error reason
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

        /// <summary>
        /// Gets or sets whether CanRename() should be respected.
        /// </summary>
        private bool RespectCanRename 
        {
            get 
            {
                bool result;
                // A missing entry or a value that Boolean.TryParse rejects both read as false.
                if (Action.Configuration.Contains("RespectCanRename") && 
                    Boolean.TryParse(GetConfigEntry("RespectCanRename").Value, out result)) 
                {
                    return result;
                }
                else 
                {
                    return false;
                }
            }
            set 
            {
                //only store if needed to
                if (value) 
                {
                    GetConfigEntry("RespectCanRename").Value = true.ToString();
                }
                else 
                {
                    // False is stored as the absence of the entry; the getter maps that back to
                    // false.
                    Action.Configuration.Remove("RespectCanRename");
                }
            }
        }
       
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing ) 
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RenameObjectConfigurator));
            this._selectObject = new PELTELOR.ElreVia.TMObjects.Utility_Controls.SelectObjectControl();
            this.label1 = new System.Windows.Forms.Label();
            this._tbNewName = new System.Windows.Forms.TextBox();
            this._errorConditions = new PELTELOR.ElreVia.TMObjects.Utility_Controls.ErrorConditionsSelectionControl();
            this._respectCanRenameCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _selectObject
            // 
            resources.ApplyResources(this._selectObject, "_selectObject");
            this._selectObject.Name = "_selectObject";
            this._selectObject.ObjectPath = "";
            this._selectObject.Title = "Object to Rename:";
            this._selectObject.UseObjectManagerPath = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _tbNewName
            // 
            resources.ApplyResources(this._tbNewName, "_tbNewName");
            this._tbNewName.Name = "_tbNewName";
            // 
            // _errorConditions
            // 
            resources.ApplyResources(this._errorConditions, "_errorConditions");
            this._errorConditions.Name = "_errorConditions";
            this._errorConditions.PossibleErrorConditionKeys = new string[0];
            this._errorConditions.SelectedErrorCondition = "";
            // 
            // _respectCanRenameCheckBox
            // 
            resources.ApplyResources(this._respectCanRenameCheckBox, "_respectCanRenameCheckBox");
            this._respectCanRenameCheckBox.Checked = true;
            this._respectCanRenameCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._respectCanRenameCheckBox.Name = "_respectCanRenameCheckBox";
            this._respectCanRenameCheckBox.UseVisualStyleBackColor = true;
            // 
            // RenameObjectConfigurator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._respectCanRenameCheckBox);
            this.Controls.Add(this._errorConditions);
            this.Controls.Add(this._tbNewName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._selectObject);
            this.Name = "RenameObjectConfigurator";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
