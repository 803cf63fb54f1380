/*
 * Caches meta objects by function identifier and fetches them from a configuration parser on a
 * miss. Writable meta objects are written back to the object manager by Release or ReleaseAll,
 * with the commit flag passed through; read-only ones are left alone. ReleaseAll also empties the
 * cache, while the identifier-based Release leaves entries in place. RemoveMetaObject drops an
 * entry by object Guid, so a removed device is fetched anew next time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    public class DeviceMetaObjectPool
    {
        private readonly Dictionary<string, IMetaObject> _metaObjectDict
            = new Dictionary<string, IMetaObject>();

        public IMetaObject GetMetaObject(IConfigurationParser configParser
            , string functionIdentifier, bool isToModify)
        {
            // An empty or null identifier falls back to this class's type name,
            // "DeviceMetaObjectPool", so all such calls share one cache slot.
            if (string.IsNullOrEmpty(functionIdentifier))
                functionIdentifier = this.GetType().Name;

            IMetaObject metaObject;

            //If the meta object exist,
            if (_metaObjectDict.TryGetValue(functionIdentifier, out metaObject))
            {
                // This flag only matters when isToModify is true, and it then reduces to
                // metaObject.IsToModify. A cached writable object therefore serves any request,
                // while a cached read-only object serves only reads; a modify request on a
                // read-only entry falls through and fetches again.
                bool metaObjAndFlagMatch =
                    metaObject.IsToModify || (metaObject.IsToModify == isToModify);
                if (!isToModify || metaObjAndFlagMatch)
                    return metaObject;
            }

            //Try to create it
            metaObject = configParser.GetMetaObject(functionIdentifier
                                                    , isToModify);

            // When the parser returns null, any earlier entry under this identifier is kept, but
            // the caller still receives null.
            if (metaObject != null)
                _metaObjectDict[functionIdentifier] = metaObject;

            return metaObject;
        }

        public void Release(string functionIdentifier, bool bCommit)
        {
            foreach (var pair in _metaObjectDict)
            {
                // The key only has to contain the identifier as a substring: "Counter" releases
                // both "Counter1" and "Counter2". A null identifier makes string.Contains throw
                // ArgumentNullException.
                if (pair.Key.Contains(functionIdentifier))
                    Release(pair.Value, bCommit);
            }
        }

        public void Release(IMetaObject metaObj, bool bCommit)
        {
            if (metaObj != null && metaObj.IsToModify)
            {
                var editors = APEnvironment.Engine.EditorManager.GetEditors(metaObj);
                // The first open editor for the meta object, if there is one, is passed on with
                // the write-back; otherwise null is passed.
                var editor = editors != null && editors.Length > 0
                             ? editors[0]
                             : null;
                APEnvironment.ObjectMgr.SetObject(metaObj, bCommit, editor);
            }
        }

        public void ReleaseAll(bool bCommit)
        {
            foreach (var metaObj in _metaObjectDict.Values)
                Release(metaObj, bCommit);

            // Clearing happens after every value has been released, so later GetMetaObject calls
            // fetch fresh objects from the parser.
            _metaObjectDict.Clear();
        }

        public void RemoveMetaObject(Guid metaObjGuid)
        {
            var objInDict = _metaObjectDict.Where(dic =>
                                                 dic.Value.ObjectGuid.Equals(metaObjGuid));

            // Only the first entry whose object Guid matches is removed, even if several
            // identifiers map to the same object.
            if (objInDict.Any())
                _metaObjectDict.Remove(objInDict.FirstOrDefault().Key);
        }
    }
}
