/*
 * Three-valued connection status, with UNKNOWN as the zero default.
 */
namespace PELTELOR.ElreVia.DeviceEditorSoftMotion
{
    public enum DeviceConnectionState
    {
        UNKNOWN = 0,
        CONNECTED = 1,
        NOT_CONNECTED = 2,
    }
}
