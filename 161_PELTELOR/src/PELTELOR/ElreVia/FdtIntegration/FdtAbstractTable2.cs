/*
 * Keeps an in-memory list of records of type T, keyed by a string ID that the subclass reads back
 * from each record through GetId. Add resolves the ID to a device object through FdtIntegration
 * and the object manager, and creates a record through CreateT only when that object exists.
 * Lookups and removals compare IDs by plain string equality.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Objects;

    internal abstract class FdtAbstractTable2<T>
    {
        protected abstract T CreateT(string id, int nProjectHandle, Guid objectGuid);

        protected abstract string GetId(T obj);

        internal FdtAbstractTable2(int nProjectHandle)
        {
            this._nProjectHandle = nProjectHandle;
        }

        /// <summary>
        /// Refreshes the handle before resolving the ID. Returns default(T) when the ID maps to no
        /// existing object. Adding the same ID twice stores two records.
        /// </summary>
        public T Add(string id)
        {
            _nProjectHandle = FdtHelper.GetFdtProjectHandle();

            IMetaObjectStub stub = GetDeviceMetaObjectStub(id);

            if (stub != null)
            {
                T record = CreateT(id, stub.ProjectHandle, stub.ObjectGuid);
                this._records.Add(record);
                return record;
            }
            else
            {
                return default(T);
            }
        }

        public int Count()
        {
            return _records.Count;
        }

        public void Remove(string id)
        {
            // Walks backwards so that RemoveAt does not shift unvisited entries; every record with
            // the ID is removed.
            for (int i = _records.Count - 1; i >= 0; --i)
            {
                if (GetId(_records[i]) == id)
                    _records.RemoveAt(i);
            }
        }

        private int _nProjectHandle;
        private List<T> _records = new List<T>();

        public T this[int index]
        {
            get
            {
                return _records[index];
            }
        }

        /// <summary>
        /// Returns the first record whose ID matches, or default(T) when none does.
        /// </summary>
        public T this[string id]
        {
            get
            {
                foreach (T record in _records)
                {
                    if (GetId(record) == id)
                        return record;
                }

                return default(T);
            }
        }

        private IMetaObjectStub GetDeviceMetaObjectStub(string dtmID)
        {
            Guid objectGuid = FdtIntegration.Singleton.GetDeviceObjectGuid(dtmID);

            // An empty GUID means FdtIntegration knows no device object for this ID.
            if (objectGuid != Guid.Empty)
            {
                if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, objectGuid))
                {
                    return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, objectGuid);
                }
            }

            return null;
        }
    }
}
