using PELTELOR.ElreVia.DeviceEditor;

namespace CodeBaseUI.DeviceEditor
{
    /// <summary>
    /// Describes an abstract device editor.
    /// </summary>
    public abstract class AbstractDeviceEditor : AbstractBaseDeviceEditor, IDeviceEditor
    {
        /// <summary>
        /// Gets or sets the device editor frame.
        /// </summary>
        public IDeviceEditorFrame DeviceEditorFrame { get; set; }
    }
}
