/*
 * Provides the slave channel initialization editor page by pairing the MasterSlaveParameterService
 * with a ModbusSlaveChannelInitConfigPage view that is prepared ahead of the base DeviceEditorPage
 * initialization.
 */
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Windows;


namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class ChannelInitConfigPage : DeviceEditorPage<MasterSlaveParameterService, ModbusSlaveChannelInitConfigPage>
    {
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // As on the other channel page, the view exists and holds the parameter service before
            // base.Initialize is called.
            this._configPage = new ModbusSlaveChannelInitConfigPage();
            _configPage.Initialize(this._ddfParamService);
            base.Initialize(editorFrame, connectorContext);
        }

        #region IDeviceEditorPage

        public override string PageIdentifier
        {
            // Reading this property always throws NotSupportedException.
            get { throw new NotSupportedException(); }
        }
        public override string PageName
        {
            get { return Resources.SLAVE_CHANNEL_INIT_PAGE_NAME; }
        }
        #endregion

    }
}
