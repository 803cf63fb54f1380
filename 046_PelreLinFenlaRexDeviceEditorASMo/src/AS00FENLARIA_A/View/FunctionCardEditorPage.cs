/*
 * Function-card editor page whose WPF content is a Modbus configuration view. Initialize builds
 * the view and initializes it with the connector context before the base class places it in the
 * element host. UpdateOnlineStatus passes the frame's online state into the view. The page also
 * owns a data exchange watcher, created in the constructor and released on dispose together with
 * the element host and the designer container.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PelreLin.FenlaRex.ControlLib.CustomizedElementHost;
using PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Interface;
using PelreLin.FenlaRex.DeviceEditor.ASModules.Views;
using PelreLin.FenlaRex.DeviceEditor.ASModules.EditorSubscriber;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.AS00FENLARIA_A.View
{
#pragma warning disable 618
    [TypeGuid("{2E92CAEF-FE63-4D61-8C9E-72870270873E}")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/function_card_settings_modbus_master.htm")]
    [AssociatedOnlineHelpTopic("BribeLor-AX.chm::/function_card_settings_modbus_master.htm")]
#pragma warning restore
    public class FunctionCardEditorPage : FCBaseEditorPage
    {
        #region Field

        private DataExchangeWatcher _dataExchangeWatcher;
        private IContainer components;
        #endregion

        #region Constructor
        public FunctionCardEditorPage()
        {
            InitializeComponent();
            _dataExchangeWatcher = new DataExchangeWatcher();
        }

        #endregion

        #region Overrides and protected method
        public override string PageIdentifier => "FunctionCardEditorPage";

        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // Must be created before base.Initialize, which hands ConfigPage to the element host
            // as its child.
            ConfigPage = new FModbusConfigView();

            (ConfigPage as FModbusConfigView).Initialize(connectorContext);

            base.Initialize(editorFrame, connectorContext);
        }


        public override void UpdateOnlineStatus()
        {
            // Returns without action before Initialize has set ConfigPage or when no frame can be
            // resolved.
            if (EditorFrame == null || ConfigPage == null)
                return;
            (ConfigPage as FModbusConfigView).SetOnlineStatus(this.IsEditorFrameOnline(this.EditorFrame));
        }

        /// <summary>
        /// Disposes the element host and detaches it, drops the view reference, then disposes the
        /// designer container and the watcher. Setting the fields to null makes a second dispose
        /// skip them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_elementHost != null)
                {
                    _elementHost.Dispose();
                    _elementHost.Parent = null;
                    _elementHost = null;
                }

                if (ConfigPage != null)
                {
                    ConfigPage = null;
                }

                if (components != null)
                    components.Dispose();

                if (_dataExchangeWatcher != null)
                {
                    _dataExchangeWatcher.Dispose();
                    _dataExchangeWatcher = null;
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region InitializeComponent

        /// <summary>
        /// The element host is added while layout is suspended, and the designer container is
        /// created after layout resumes.
        /// </summary>
        private void InitializeComponent()
        {
            this._elementHost = new CustomizedElementHost();
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this._elementHost);
            this.ResumeLayout(false);
            this.components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
        }
        #endregion
    }
}
