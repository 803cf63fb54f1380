// Stand-in of the host (IDE core) type ObjectManager: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The object manager of the stand-in host (a system instance): the objects of the projects held
    /// in memory as a tree per project handle.
    /// </summary>
    [TypeGuid("{5C1E7A93-2B4D-4F86-9E03-7D6A1B8C4F25}")]
    [SystemInterface("PELTELOR.ElreVia.Core.Objects.IObjectManager")]
    public class ObjectManager : IObjectManager8
    {
        readonly Dictionary<int, Dictionary<Guid, MetaObject>> _projects = new Dictionary<int, Dictionary<Guid, MetaObject>>();

        public Guid AddObject(int nProjectHandle, Guid parentGuid, Guid objectGuid, IObject obj, string stName, int nIndex)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");
            if (objectGuid == Guid.Empty)
                objectGuid = Guid.NewGuid();
            lock (_projects)
            {
                Dictionary<Guid, MetaObject> objects;
                if (!_projects.TryGetValue(nProjectHandle, out objects))
                    _projects.Add(nProjectHandle, objects = new Dictionary<Guid, MetaObject>());
                if (objects.ContainsKey(objectGuid))
                    throw new ArgumentException(string.Format("The object {0} exists already.", objectGuid), "objectGuid");
                MetaObject parent = null;
                if (parentGuid != Guid.Empty && !objects.TryGetValue(parentGuid, out parent))
                    throw new ArgumentException(string.Format("The parent object {0} does not exist.", parentGuid), "parentGuid");
                var metaObject = new MetaObject(this, nProjectHandle, objectGuid, parentGuid, stName, obj);
                objects.Add(objectGuid, metaObject);
                if (parent != null)
                {
                    if (nIndex < 0 || nIndex > parent.Children.Count)
                        parent.Children.Add(objectGuid);
                    else
                        parent.Children.Insert(nIndex, objectGuid);
                }
                obj.MetaObject = metaObject;
                return objectGuid;
            }
        }

        public bool ExistsObject(int nProjectHandle, Guid objectGuid)
        {
            return Find(nProjectHandle, objectGuid) != null;
        }

        /// <summary>The stand-in holds every object of a project in memory from the start: nothing is left to load.</summary>
        public void FinishLoadProject(int nProjectHandle)
        {
        }

        public IMetaObjectStub GetMetaObjectStub(int nProjectHandle, Guid objectGuid)
        {
            return Get(nProjectHandle, objectGuid);
        }

        public IMetaObject GetObjectToRead(int nProjectHandle, Guid objectGuid)
        {
            return Get(nProjectHandle, objectGuid);
        }

        internal Guid[] GetSubObjectGuids(int nProjectHandle, Guid objectGuid)
        {
            lock (_projects)
            {
                MetaObject metaObject = Find(nProjectHandle, objectGuid);
                return metaObject == null ? new Guid[0] : metaObject.Children.ToArray();
            }
        }

        readonly Dictionary<int, Dictionary<string, byte[]>> _auxiliaryFileEntries = new Dictionary<int, Dictionary<string, byte[]>>();

        public bool ExistsAuxiliaryFileEntry(int nProjectHandle, string stName)
        {
            lock (_auxiliaryFileEntries)
            {
                Dictionary<string, byte[]> entries;
                return _auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries) && entries.ContainsKey(stName);
            }
        }

        public void GetAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream)
        {
            if (stream == null)
                throw new ArgumentNullException("stream");
            byte[] data;
            lock (_auxiliaryFileEntries)
            {
                Dictionary<string, byte[]> entries;
                if (!_auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries) || !entries.TryGetValue(stName, out data))
                    throw new ArgumentException(string.Format("Project {0} has no auxiliary file entry '{1}'.", nProjectHandle, stName), "stName");
            }
            stream.Write(data, 0, data.Length);
        }

        public void PutAuxiliaryFileEntry(int nProjectHandle, string stName, System.IO.Stream stream)
        {
            byte[] data = null;
            if (stream != null)
            {
                var buffer = new System.IO.MemoryStream();
                stream.Seek(0, System.IO.SeekOrigin.Begin);
                stream.CopyTo(buffer);
                data = buffer.ToArray();
            }
            lock (_auxiliaryFileEntries)
            {
                Dictionary<string, byte[]> entries;
                if (!_auxiliaryFileEntries.TryGetValue(nProjectHandle, out entries))
                    _auxiliaryFileEntries.Add(nProjectHandle, entries = new Dictionary<string, byte[]>());
                if (data == null)
                    entries.Remove(stName);
                else
                    entries[stName] = data;
            }
        }

        MetaObject Get(int nProjectHandle, Guid objectGuid)
        {
            MetaObject metaObject = Find(nProjectHandle, objectGuid);
            if (metaObject == null)
                throw new ArgumentException(string.Format("The object {0} does not exist in project {1}.", objectGuid, nProjectHandle), "objectGuid");
            return metaObject;
        }

        MetaObject Find(int nProjectHandle, Guid objectGuid)
        {
            lock (_projects)
            {
                Dictionary<Guid, MetaObject> objects;
                MetaObject metaObject;
                return _projects.TryGetValue(nProjectHandle, out objects) && objects.TryGetValue(objectGuid, out metaObject) ? metaObject : null;
            }
        }
    }
}
