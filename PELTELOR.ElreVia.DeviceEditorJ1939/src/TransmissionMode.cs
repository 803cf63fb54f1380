// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (when a transmitted parameter group is sent).
namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    public enum TransmissionMode
    {
        CHANGE_OF_STATE,
        CYCLIC,
        ON_REQUEST,
        APPLICATION_TRIGGERED
    }
}
