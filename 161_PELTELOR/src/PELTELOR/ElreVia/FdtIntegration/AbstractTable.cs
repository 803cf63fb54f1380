using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// copied from the software development kit of FDT 1.2, changed type of records attribute (ensures that only the correct type of records can be added to the table)
    /// adapted for ELREVIA
    /// 
    /// some comments from the kit:
    /// 
    /// This class stores lists of objects for each FDT device view table.
    /// Each object list reprosents a "table" that stores records with a designated id "field" object reference.
    /// </summary>
    /// <typeparam name="T">()</typeparam>
    internal abstract class AbstractTable<T>
    {
        protected abstract T CreateT(string id, Int32 nProjectHandle, Guid objectGuid);
        protected abstract string GetId(T obj);
        List<T> _records = new List<T>();
        Int32 _nProjectHandle = 0;

        internal AbstractTable(Int32 nProjectHandle)
        {
            _nProjectHandle = nProjectHandle;
        }

        public T Add(string id)
        {
            // The project handle is refreshed from the current FDT project on each Add, so the
            // constructor value matters only until the first Add.
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();

            IMetaObjectStub tmpMetaObjStub = GetDeviceMetaObjectStub(id);
            // An id without an existing device object adds nothing and returns default(T).
            // Duplicate ids are not checked, so the same id can be added twice.
            if (tmpMetaObjStub != null)
            {
                T record = CreateT(id, tmpMetaObjStub.ProjectHandle, tmpMetaObjStub.ObjectGuid);
                _records.Add(record);
                return record;
            }
            return default(T);
        }

        public int Count()
        {
            return _records.Count;
        }

        public void Remove(string id)
        {
            // The loop runs backwards so RemoveAt does not shift unvisited entries; every record
            // with the id is removed.
            for (int i = _records.Count - 1; i >= 0; i--)
            {
                if (GetId(_records[i]) == id)
                    _records.RemoveAt(i);
            }
        }

        public T this[int index]
        {
            get
            {
                return _records[index];
            }
        }
        
        /// <summary>
        /// determines a record by its id
        /// </summary>
        /// <param name="id">string that represents the desired record id</param>
        /// <returns>record with corresponding id</returns>
        public T this[string id]
        {
            get
            {
                // With duplicate ids, the first record added is returned.
                foreach (T record in _records)
                {
                    if (GetId(record) == id)
                    {
                        return record;
                    }
                }
                return default(T);
            }
        }

        private IMetaObjectStub GetDeviceMetaObjectStub(string dtmID)
        {
            Guid deviceObjectGuid = FdtIntegration.Singleton.GetDeviceObjectGuid(dtmID);
            // Guid.Empty means the id is not known. Existence is checked before the stub is
            // fetched.
            if (deviceObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, deviceObjectGuid))
            {
                return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, deviceObjectGuid);
            }
            return null;
        }
    }
}
