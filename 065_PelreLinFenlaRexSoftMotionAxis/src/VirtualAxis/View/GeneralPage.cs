/*
 * Hosts the WPF GeneralView inside a Windows Forms editor page for virtual-axis general settings,
 * and gives the device editor the page's identifier, name and online-mode properties. Editor calls
 * are passed on to the view: Initialize hands over the connector context, Reload refreshes it, and
 * SetOnlineStatus locks or unlocks its settings. Initialize must run before the page loads,
 * because the reload in OnLoad does nothing until the view has a view model.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.View
{
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/virtual_drive_settings.htm")]
    [AssociatedOnlineHelpTopic("DIADesigner-AX.chm::/virtual_drive_settings.htm")]
    [TypeGuidAttribute("{9EA634E0-2D03-4E23-B50F-134EBF8065EF}")]
    public partial class GeneralPage : UserControl, IDiaGeneralSettingPage, ICustomizedEditorPage, IEditorPageAppearance3, IEditorPageAppearance2, IEditorPageAppearance
    {
        #region Constructor

        public GeneralPage()
        {
            InitializeComponent();
        }

        public void Initialize(IConnectorContext connectorContext) => _generalView.Initialize(connectorContext);

        #endregion

        #region Properties

        public Control Control => this;

        public bool HasOnlineMode => true;

        public Icon Icon => null;

        public bool IsOnline { get; set; }

        /// <summary>
        /// Builds a new one-item list holding the page itself on every read.
        /// </summary>
        public IList<Control> OnlineModeExcludeList => new List<Control> { this };

        public string PageIdentifier => Constants.AXIS_GENERAL_PAGE_IDENTIFIER;

        public string PageName => Resources.AXIS_GENERAL_SETTING_PAGE_NAME;

        #endregion

        #region Methods

        public void Reload(object sender, ParameterChangedEventArgs e) => _generalView.Reload(sender, e);

        public void SetOnlineStatus(bool isOnline) => _generalView.SetOnlineStatus(isOnline);

        public void ReleaseDeviceObjectAccess()
        {
        }
        #endregion

        #region Protected

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Null sender and arguments are enough here, because the view model's Reload ignores
            // them and only re-reads the configuration.
            _generalView.Reload(null, null);
        }

        protected override void Dispose(bool disposing)
        {
            // The hosted WPF content is torn down before the base control: the host is disposed
            // and detached from this page by clearing Parent, then the view is disposed, which
            // also disposes its view model. Each field is nulled, so a second call skips it.
            if (disposing)
            {
                if (elementHost != null)
                {
                    elementHost.Dispose();
                    elementHost.Parent = null;
                    elementHost = null;
                }
                if (_generalView != null)
                {
                    _generalView.Dispose();
                    _generalView = null;
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

    }
}
