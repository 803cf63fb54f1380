// Missing code of part 058, written for this build from its callers (the part's pages derive from it): a device editor
// page (a WinForms control, as the host shows pages) that hosts a WPF configuration page and its parameter service.
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.ModbusEditor.Common
{
    public abstract class DeviceEditorPage<TService, TPage> : UserControl, INorvaVoPage
        where TService : class, IParameterService
        where TPage : System.Windows.UIElement, IConfigPage
    {
        /// <summary>The page's parameter service (set by the pages that keep one, before Initialize).</summary>
        protected TService _ddfParamService;

        /// <summary>The WPF page shown (created by the derived page before Initialize).</summary>
        protected TPage _configPage;

        protected IConnectorEditorFrame _editorFrame;

        protected IConnectorContext _connectorContext;

        public virtual void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            _editorFrame = editorFrame;
            _connectorContext = connectorContext;
            Dock = DockStyle.Fill;
            if (_configPage != null)
            {
                HostConfigPage();
            }
        }

        private void HostConfigPage()
        {
            Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = _configPage });
        }

        public IParameterService ParameterService => _ddfParamService;

        public IConnectorContext ConnectorContext => _connectorContext;

        public virtual void Reload()
        {
            _configPage?.Reload();
        }

        public virtual void UpdateOnlineStatus()
        {
            _configPage?.SetOnlineStatus(Utilities.Instance.IsOnline(_editorFrame));
        }

        public Control Control => this;

        public new Icon Icon => null;

        public abstract string PageName { get; }

        public abstract string PageIdentifier { get; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                (_configPage as IDisposable)?.Dispose();
                _configPage = null;
            }
            base.Dispose(disposing);
        }
    }
}
