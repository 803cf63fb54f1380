// Missing vendor code (CdsObjectsHelper): the part's own piece of its access point that was not shipped; written for
// this build with only what its callers use (TargetHelper), compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using System;
using PELTELOR.ElreVia.Core.Objects;
using CdsObjectsHelper.Editors;


namespace CdsObjectsHelper
{
	internal static partial class AP
	{
		/// <summary>
		/// Runs the change on a device editor of the stub and saves it (see
		/// <see cref="IEditorHelper.TryModifyAndSaveDevice(IMetaObjectStub, Action{IEditorDevice})"/>).
		/// </summary>
		public static bool TryModifyAndSaveDevice(this IMetaObjectStub stub, Action<IEditorDevice> execute)
			=> EditorHelper.TryModifyAndSaveDevice(stub, execute);
	}
}
