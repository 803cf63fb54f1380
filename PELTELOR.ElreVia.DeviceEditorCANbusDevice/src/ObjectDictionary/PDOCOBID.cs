// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>The COB-ID of a PDO or SRDO; as a formula it is relative to the node id.</summary>
    public class PDOCOBID
    {
        public uint uiCOBID;
        public bool bIsFormula;
    }
}
