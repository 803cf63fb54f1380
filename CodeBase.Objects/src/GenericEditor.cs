// Missing vendor code (CodeBase.Objects), written for this build from its callers (013's editor helper, 213's data location
// update and object-modification guard); not the vendor's own file. Compiled into 013_CodeBase.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Objects
{
    /// <summary>
    /// An editor of one project object through the object manager: read it, open it for modifying, save it (or drop
    /// the change).
    /// </summary>
    public class GenericEditor : IEditor
    {
        private IMetaObject metaObject;

        public GenericEditor(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        public IMetaObject GetObjectToRead()
        {
            if (metaObject == null)
            {
                metaObject = SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            }

            return metaObject;
        }

        public IMetaObject GetObjectToModify()
        {
            if (metaObject == null || !metaObject.IsToModify)
            {
                metaObject = SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
            }

            return metaObject;
        }

        public void Reload()
        {
            metaObject = null;
        }

        public void Save(bool bCommit)
        {
            if (metaObject != null && metaObject.IsToModify)
            {
                SystemInstances.ObjectMgr.SetObject(metaObject, bCommit, this);
                metaObject = null;
            }
        }

        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            metaObject = null;
        }

        /// <summary>Opens the object for modifying, lets <paramref name="modifyObject"/> change it, and saves it when it answers true (else drops the change).</summary>
        public bool TryModifyAndSaveObject(Func<IEditor, bool> modifyObject)
        {
            GetObjectToModify();
            bool modified;
            try
            {
                modified = modifyObject(this);
            }
            catch
            {
                Reload();
                throw;
            }

            if (modified)
            {
                Save(true);
            }
            else
            {
                Reload();
            }

            return modified;
        }

        /// <summary>Opens the object for modifying, lets <paramref name="modifyObject"/> change it, and saves it.</summary>
        public void TryModifyAndSaveObject(Action<IEditor> modifyObject)
        {
            TryModifyAndSaveObject(editor => { modifyObject(editor); return true; });
        }
    }
}
