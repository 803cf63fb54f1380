/*
 * Provides the slave channel editor page: a ModbusChannelConfigPage view is built, given the
 * parameter service, and then the DeviceEditorPage base completes setup.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.Common;
using PelreLin.FenlaRex.ModbusEditor.Common.Service;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PELTELOR.ElreVia.DeviceEditor;
using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class ChannelConfigPage : DeviceEditorPage<MasterSlaveParameterService, ModbusChannelConfigPage>
    {
        public override void Initialize(IConnectorEditorFrame editorFrame, IConnectorContext connectorContext)
        {
            // The view is built and initialized before base.Initialize runs, so it is ready while
            // the base setup executes.
            this._configPage = new ModbusChannelConfigPage();
            _configPage.Initialize(this._ddfParamService);
            base.Initialize(editorFrame, connectorContext);
        }

        #region IDeviceEditorPage

        public override string PageIdentifier
        {
            // Any read of this property throws NotSupportedException, so callers must not query
            // it.
            get { throw new NotSupportedException(); }
        }

        public override string PageName
        {
            get { return Resources.SLAVE_CHANNEL_PAGE_NAME; }
        }
        #endregion
    }
}
