/*
 * Serves as the base for connector parameter services: it keeps the editor frame passed to
 * Initialize, leaves ConnectorId to subclasses, and by default claims no parameters.
 */
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using PelreLin.FenlaRex.ModbusEditor.ConfigData;
using PelreLin.FenlaRex.ModbusEditor.Common;

namespace PelreLin.FenlaRex.ModbusEditor.Common.Service
{
    public abstract class ParameterService : IParameterService
    {
        #region IParameterService

        public abstract int ConnectorId { get; }

        public IConnectorEditorFrame ConnectorEditorFrame { get; protected set; }

        #endregion IParameterService

        public virtual bool Initialize(IConnectorEditorFrame connectorEditorFrame)
        {
            // The frame is assigned before the null check, so Initialize(null) clears any
            // previously stored frame and returns false.
            this.ConnectorEditorFrame = connectorEditorFrame;
            if (this.ConnectorEditorFrame == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false for every id unless a subclass overrides it.
        /// </summary>
        public virtual bool ContainsParam(long paramId)
        {
            return false;
        }
    }
}
