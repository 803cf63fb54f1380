// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using System.Collections.Generic;
using CodeObject;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Editors
{
	/// <summary>
	/// A group of editors, one per object, saved together.
	/// </summary>
	public interface IGroupEditors
	{
		IReadOnlyCollection<IEditor> Editors { get; }

		IEditorObject<TObject> GetEditorObject<TObject>(ObjectRef objectRef) where TObject : class;

		IEditorObject<TObject> GetEditorObject<TObject>(IMetaObjectStub stub) where TObject : class;

		IEditorDevice GetEditorDevice(ObjectRef objectRef);

		IEditorDevice GetEditorDevice(IMetaObjectStub stub);

		void SaveAllEditors(bool commit);
	}
}
