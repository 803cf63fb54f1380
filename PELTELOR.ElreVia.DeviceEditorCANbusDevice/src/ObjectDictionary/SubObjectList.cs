// Written for this build: part of the CANopen device editor's object dictionary (family code not shipped with 113).
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    /// <summary>The sub-objects of a structured object, by sub-index.</summary>
    public class SubObjectList : IEnumerable<ISimpleObject>
    {
        private readonly IStructuredObject _owner;
        private readonly SortedList<uint, ISimpleObject> _subObjects = new SortedList<uint, ISimpleObject>();

        internal SubObjectList(IStructuredObject owner)
        {
            _owner = owner;
        }

        public int Count
        {
            get { return _subObjects.Count; }
        }

        /// <summary>The sub-object of the sub-index; throws when there is none.</summary>
        public ISimpleObject this[uint uiSubIndex]
        {
            get
            {
                ISimpleObject obj = GetSubObject(uiSubIndex);
                if (obj == null)
                    throw new ArgumentOutOfRangeException("uiSubIndex", string.Format("16#{0:X} has no sub-index {1}.", _owner.Index, uiSubIndex));
                return obj;
            }
        }

        /// <summary>The sub-object of the sub-index, or null.</summary>
        public ISimpleObject GetSubObject(uint uiSubIndex)
        {
            ISimpleObject obj;
            return _subObjects.TryGetValue(uiSubIndex, out obj) ? obj : null;
        }

        public bool Contains(uint uiSubIndex)
        {
            return _subObjects.ContainsKey(uiSubIndex);
        }

        /// <summary>Adds a sub-object (owned like its object); a sub-index that is taken is an error.</summary>
        public ISimpleObject AddSubObject(uint uiSubIndex, string stName, ObjectTypes objectType, DataTypes dataType, AccessTypes accessType)
        {
            if (objectType != ObjectTypes.VAR)
                throw new ArgumentException("A sub-object is a VAR.", "objectType");
            if (_subObjects.ContainsKey(uiSubIndex))
                throw new ArgumentException(string.Format("16#{0:X} already has sub-index {1}.", _owner.Index, uiSubIndex), "uiSubIndex");
            ISimpleObject obj = new SimpleObject(_owner.Index, uiSubIndex, stName, _owner.Owner, dataType, accessType);
            _subObjects.Add(uiSubIndex, obj);
            return obj;
        }

        public IEnumerator<ISimpleObject> GetEnumerator()
        {
            return _subObjects.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
