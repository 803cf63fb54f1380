using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBaseUI.DeviceEditor
{
    /// <summary>
    /// Describes an abstract connector editor.
    /// </summary>
    public abstract class AbstractConnectorEditor : AbstractBaseDeviceEditor, IConnectorEditor
    {
        /// <summary>
        /// Gets or sets the connector id.
        /// </summary>
        public int ConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the connector editor frame.
        /// </summary>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
    }
}
