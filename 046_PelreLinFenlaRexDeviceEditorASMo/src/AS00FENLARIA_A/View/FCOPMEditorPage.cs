/*
 * Edits the OPM settings of a function card by wrapping an FCOPMConfigView in the shared function
 * card page base. Initialize builds the config view, passes it the connector context and then
 * hands over to the base initialization. UpdateOnlineStatus then pushes the frame's online state
 * into that view whenever it is called.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Views;
using System.ComponentModel;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.View
{
    /// <summary>
    /// Function card OPM configuration editor page
    /// </summary>
    [TypeGuid("{D654B10F-0200-4DC9-A51E-96E4A7F6B067}")]
    public partial class FCOPMEditorPage : FCBaseEditorPage
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public FCOPMEditorPage()
        {
            // Creates the hosted element control and adds it to Controls; Dispose later releases
            // it and clears ConfigPage.
            InitializeComponent();
        }

        #endregion

        #region Function card editor page

        /// <summary>
        ///  Page identifiler
        /// </summary>
        public override string PageIdentifier
        {
            get
            {
                // Every instance of this page returns the same fixed identifier.
                return "FunctionCardEditorPage";
            }
        }

        /// <summary>
        /// Initialize the AS00FENLARIA_A editor page
        /// </summary>
        /// <param name="editorFrame">Editor frame</param>
        /// <param name="connectorContext">Page parameter context</param>
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // Config Page
            ConfigPage = new FCOPMConfigView();
            (ConfigPage as IConfigPage).Initialize(connectorContext);

            // The config view is created and initialized first, so ConfigPage is already set when
            // the base initialization runs.
            base.Initialize(editorFrame, connectorContext);
        }

        #endregion

        #region INorvaVoPage

        /// <summary>
        /// Update the online setting status.
        /// </summary>
        public override void UpdateOnlineStatus()
        {
            // Skips the update while the frame or config view is unset, such as after Dispose has
            // cleared ConfigPage.
            if (EditorFrame == null || ConfigPage == null)
            {
                return;
            }

            (ConfigPage as IConfigPage).SetOnlineStatus(IsEditorFrameOnline(EditorFrame));
        }

        #endregion
    }
}
