// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>An ARRAY or RECORD object: a list of sub-objects.</summary>
    public interface IStructuredObject : IODObject
    {
        string Name { get; }

        ObjectTypes ObjectType { get; }

        SubObjectList SubObjectList { get; }
    }
}
