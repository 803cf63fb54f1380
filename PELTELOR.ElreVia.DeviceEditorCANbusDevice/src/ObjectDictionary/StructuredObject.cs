// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    internal class StructuredObject : IStructuredObject
    {
        private readonly SubObjectList _subObjectList;

        internal StructuredObject(string stName, uint uiIndex, ObjectTypes objectType, ObjectOwner owner)
        {
            Name = stName;
            Index = uiIndex;
            ObjectType = objectType;
            Owner = owner;
            _subObjectList = new SubObjectList(this);
        }

        public string Name { get; private set; }

        public uint Index { get; private set; }

        public ObjectTypes ObjectType { get; private set; }

        public ObjectOwner Owner { get; private set; }

        public SubObjectList SubObjectList
        {
            get { return _subObjectList; }
        }
    }
}
