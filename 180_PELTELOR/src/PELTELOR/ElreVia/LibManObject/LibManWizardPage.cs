using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Control to be placed in the "New Library Wizard"
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_obj_library_manager.htm")]
    [AssociatedOnlineHelpTopic("core.libmaneditor.editor.chm::/core_libmaneditor_editor_home.htm")]
    public class LibManWizardPage : System.Windows.Forms.UserControl, IValidateableControl
    {
        private TextBox _nameTextBox;
        private Label _nameLabel;
        private System.ComponentModel.Container components = null;

        /// <summary> CTOR </summary>
        public LibManWizardPage()
        {
            // Builds the controls and applies their localized resources, so the fields are usable
            // only after this call.
            InitializeComponent();
        }

        #region IValidateableControl Member

        /// <summary>Gets the control holding the object name.</summary>
        public System.Windows.Forms.Control ObjectNameControl 
        {
            // Returns the read-only name box, so the wizard can find the name field on this page.
            get { return _nameTextBox; }
        }

        /// <summary>
        /// Validates the input of this control.
        /// </summary>
        /// <param name="stMessage">The error message.</param>
        /// <param name="failedControl">The control who returned false.</param>
        /// <returns>true - Everything is O.K. or false - Failure.</returns>
        public bool Validate(ref string stMessage, ref System.Windows.Forms.Control failedControl)
        {
            // Always reports success and leaves both ref arguments untouched, because the page has
            // no editable input to check.
            return true;
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Always called, so the base control releases its own resources whatever the disposing
            // flag is.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibManWizardPage));
            this._nameTextBox = new System.Windows.Forms.TextBox();
            this._nameLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _nameTextBox
            // 
            resources.ApplyResources(this._nameTextBox, "_nameTextBox");
            this._nameTextBox.Name = "_nameTextBox";
            this._nameTextBox.ReadOnly = true;
            // 
            // _nameLabel
            // 
            resources.ApplyResources(this._nameLabel, "_nameLabel");
            this._nameLabel.Name = "_nameLabel";
            // 
            // LibManWizardPage
            // 
            this.Controls.Add(this._nameTextBox);
            this.Controls.Add(this._nameLabel);
            this.Name = "LibManWizardPage";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
