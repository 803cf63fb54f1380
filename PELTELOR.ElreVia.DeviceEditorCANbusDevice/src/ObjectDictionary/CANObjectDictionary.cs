// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>The object dictionary of a CANopen device: its objects by index.</summary>
    public class CANObjectDictionary : IEnumerable<IODObject>
    {
        private readonly SortedList<uint, IODObject> _objects = new SortedList<uint, IODObject>();

        /// <summary>The object at the index, or null.</summary>
        public IODObject GetObject(uint uiIndex)
        {
            IODObject obj;
            return _objects.TryGetValue(uiIndex, out obj) ? obj : null;
        }

        /// <summary>Removes the object at the index; there being none is an error.</summary>
        public void RemoveObject(uint uiIndex)
        {
            if (!_objects.Remove(uiIndex))
                throw new ArgumentException(string.Format("The object dictionary has no object 16#{0:X}.", uiIndex), "uiIndex");
        }

        /// <summary>Adds an ARRAY or RECORD object without sub-objects; an index that is taken is an error.</summary>
        public IStructuredObject AddStructuredObject(string stName, uint uiIndex, ObjectTypes objectType, ObjectOwner owner)
        {
            if (objectType == ObjectTypes.VAR)
                throw new ArgumentException("A structured object is an ARRAY or a RECORD.", "objectType");
            if (_objects.ContainsKey(uiIndex))
                throw new ArgumentException(string.Format("The object dictionary already has an object 16#{0:X}.", uiIndex), "uiIndex");
            IStructuredObject obj = new StructuredObject(stName, uiIndex, objectType, owner);
            _objects.Add(uiIndex, obj);
            return obj;
        }

        /// <summary>
        /// The direction the SRDO at the index may be configured for: where the device makes its
        /// direction entry (sub-index 1) read-only, only the direction it holds; else NONE (either).
        /// </summary>
        public InformationDirection GetSRDODirection(uint uiIndex)
        {
            IStructuredObject srdo = GetObject(uiIndex) as IStructuredObject;
            ISimpleObject direction = srdo != null ? srdo.SubObjectList.GetSubObject(1) : null;
            if (direction == null || (direction.AccessType != AccessTypes.ACCESS_RO && direction.AccessType != AccessTypes.ACCESS_CONST))
                return InformationDirection.NONE;
            return (InformationDirection)ODValueConverter.GetUIntValue(direction, 0);
        }

        public IEnumerator<IODObject> GetEnumerator()
        {
            return _objects.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
