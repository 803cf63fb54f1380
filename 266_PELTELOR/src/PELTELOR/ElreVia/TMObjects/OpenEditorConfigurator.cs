/*
 * Configuration page for a test action that opens the editor of one object. Reload puts the stored
 * ObjectPath entry into the object selector. SaveAndValidate writes the selector's path back only
 * when it is not empty.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Storage;
using TestManagerAPI = PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TMObjects
{
    /// <summary>
    /// Configuration dialog for the open editor test case
    /// </summary>
    partial class OpenEditorConfigurator : ConfigurationPageBase
    {
        internal OpenEditorConfigurator()
        {
            Initialize();
        }

        internal OpenEditorConfigurator(ITestAction action)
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
            _selectObject.ObjectPath = this.ObjectToOpen;
        }

        public override bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Unlike the exists-object page, the path is not trimmed here, so a path of only
            // spaces passes this check and is stored as it is.
            if (_selectObject.ObjectPath == string.Empty)
            {
                stMessage = Strings.ObjectSelectionNecessaryError;
                failedControl = _selectObject.PathControl;
                return false;
            }

            stMessage = null;
            failedControl = null;
            this.ObjectToOpen = _selectObject.ObjectPath;

            return true;
        }

        public override Control Control
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reads and writes the Value of the action's ObjectPath configuration entry, the same key
        /// the close-editor page uses for its object.
        /// </summary>
        string ObjectToOpen
        {
            get
            {
                return ((ITestActionConfigItem) this.GetConfigEntry("ObjectPath")).Value;
            }
            set
            {
                ((ITestActionConfigItem) this.GetConfigEntry("ObjectPath")).Value = value;
            }
        }
    }
}
