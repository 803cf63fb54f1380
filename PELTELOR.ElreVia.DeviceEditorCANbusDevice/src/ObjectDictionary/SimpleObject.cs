// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    internal class SimpleObject : ISimpleObject
    {
        private readonly IoChannelDescription _ioChannelDescription = new IoChannelDescription();

        internal SimpleObject(uint uiIndex, uint uiSubIndex, string stName, ObjectOwner owner, DataTypes dataType, AccessTypes accessType)
        {
            Index = uiIndex;
            SubIndex = uiSubIndex;
            ParameterName = stName;
            Owner = owner;
            DataType = dataType;
            AccessType = accessType;
        }

        public uint Index { get; private set; }

        public uint SubIndex { get; private set; }

        public string ParameterName { get; private set; }

        public ObjectOwner Owner { get; private set; }

        public DataTypes DataType { get; private set; }

        public AccessTypes AccessType { get; private set; }

        public string DefaultValue { get; set; }

        public bool PDOMapping { get; set; }

        public IoChannelDescription IoChannelDescription
        {
            get { return _ioChannelDescription; }
        }
    }
}
