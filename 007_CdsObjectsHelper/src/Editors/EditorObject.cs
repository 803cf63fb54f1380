/*
 * Wraps one object, named by project handle and GUID, and caches the meta object obtained from the
 * object manager. A read fetches the meta object only when nothing is cached. A modify request
 * replaces a read-only copy with one requested for modification. Save hands a modifiable meta
 * object back with the commit flag and clears the cache.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;


namespace CdsObjectsHelper.Editors
{
	public class EditorObject<TObject> : IEditorObject<TObject>, IEditor where TObject : class
	{
		private IMetaObject metaObject;

		#region Constructor / (public instance properties)

		public EditorObject(int projectHandle, Guid objectGuid)
			=> SetObject(projectHandle, objectGuid);

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }

		public bool IsToModify => metaObject?.IsToModify ?? false;

		#endregion Constructor / (public instance properties)


		public TObject GetObject(bool modifiable = false)
			=> (TObject)(modifiable ? GetObjectToModify() : GetObjectToRead()).Object;

		public IMetaObject GetObjectToModify()
		{
			if (!IsToModify)
				metaObject = AP.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
			return metaObject;
		}

		public IMetaObject GetObjectToRead()
		{
			if (metaObject == null)
				metaObject = AP.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
			return metaObject;
		}

		public void Reload() => metaObject = default;

		public void Save(bool bCommit)
		{
			if (IsToModify)
			{
				AP.ObjectMgr.SetObject(metaObject, bCommit, this);
				// Clearing the cache makes the next GetObject fetch the object afresh.
				metaObject = null;
			}
		}

		public void SetObject(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}
	}
}
