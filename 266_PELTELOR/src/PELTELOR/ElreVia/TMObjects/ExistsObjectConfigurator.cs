/*
 * Configuration page for a test action that checks whether an object exists, optionally filtered
 * by object type. Reload copies the stored ObjectPath and ObjectTypeFilter entries into the
 * controls. SaveAndValidate requires a non-blank path, trims both inputs and writes them back.
 */
using System;
using System.Windows.Forms;
using TestManagerAPI = PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMObjects
{
    /// <summary>
    /// Configuration dialog for the exists object test case
    /// </summary>
    partial class ExistsObjectConfigurator : ConfigurationPageBase
    {
        internal ExistsObjectConfigurator()
        {
            Initialize();
        }

        internal ExistsObjectConfigurator(PELTELOR.ElreVia.TestManager.Storage.ITestAction action)
            : base(action)
        {
            Initialize();
        }
        void Initialize()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Interface: Initialisiert alle Silemente neu.
        /// </summary>
        public override void Reload()
        {
            // select object and object type
            _selectObject.ObjectPath = this.ObjectToOpen;
            _objectTypeTextBox.Text = this.ObjectTypeFilter;
        }

        public override bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // The path is trimmed before the check, so a path of only whitespace counts as empty,
            // and the trimmed form is what gets stored.
            string path = _selectObject.ObjectPath.Trim();
            if (path == string.Empty)
            {
                stMessage = Strings.ObjectSelectionNecessaryError;
                failedControl = _selectObject.PathControl;
                return false;
            }
            // The type filter may be empty. Normalize converts it to Unicode Normalization Form C,
            // so equivalent character sequences are stored the same way.
            string type = _objectTypeTextBox.Text.Trim().Normalize();

            stMessage = null;
            failedControl = null;

            // set and save values
            this.ObjectToOpen = path;
            this.ObjectTypeFilter = type;

            return true;
        }

        public override Control Control
        {
            get
            {
                return this;
            }
        }

        string ObjectToOpen
        {
            get
            {
                // A null stored value reads as an empty string, and null is written as empty, so
                // the controls never receive null.
                return this.GetConfigEntry("ObjectPath").Value ?? "";
            }
            set
            {
                this.GetConfigEntry("ObjectPath").Value = value ?? "";
            }
        }

        string ObjectTypeFilter
        {
            get
            {
                return this.GetConfigEntry("ObjectTypeFilter").Value ?? "";
            }
            set
            {
                this.GetConfigEntry("ObjectTypeFilter").Value = value ?? "";
            }
        }
    }
}
