/*
 * Helpers used by the status fields to find the focused CNC editor, which may be null, and to tell
 * whether that editor is online.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
	using PELTELOR.ElreVia.ApplicationObject;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.Utilities;
	using System;

	/// <summary>
	/// Utility class
	/// </summary>
	static class Utl
	{
		public static ICNCEditorI FocusedCNCEditor
		{
			get {
				ICNCEditorI editor = UIHelper.GetFirstFocusedUiElement<ICNCEditorI>();
				return editor;
			}
		}

		public static bool IsOnline(ICNCEditorI editor)
		{
			IMetaObject mo = ((IEditor)editor).GetObjectToRead();
			Guid parentGuid = mo.ParentObjectGuid;
			// An object without a parent, or whose parent is not an application object, is never
			// reported as online; otherwise the parent application must exist and be logged in.
			if (parentGuid == Guid.Empty)
				return false;

			IMetaObjectStub stub = (IMetaObjectStub)APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, parentGuid);
			if (typeof(IApplicationObject).IsAssignableFrom(stub.ObjectType))
			{
				// parent is applicatioobject -> check if logged in
				IOnlineApplication oa = APEnvironment.OnlineMgr.GetApplication(parentGuid);
				return oa != null && oa.IsLoggedIn;
			}
			return false;
		}
	}
}
