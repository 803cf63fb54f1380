// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>An object (or sub-object) of the object dictionary.</summary>
    public interface IODObject
    {
        /// <summary>The index (for a sub-object: the index of its object).</summary>
        uint Index { get; }

        ObjectOwner Owner { get; }
    }
}
