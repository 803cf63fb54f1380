// Missing vendor code (CdsObjectsHelper): the part's own service interfaces, not shipped with it; written for this build
// from what its classes implement and its callers use, compiled into 007_CdsObjectsHelper. Not the vendor's own file.
using System;
using CodeObject;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Editors
{
	/// <summary>
	/// Creates editors and runs a change on an object with a save at the end.
	/// </summary>
	public interface IEditorHelper
	{
		IEditorObject<TObject> CreateEditor<TObject>(ObjectRef objectRef) where TObject : class;

		IEditorObject<TObject> CreateEditor<TObject>(IMetaObjectStub stub) where TObject : class;

		IEditorDevice CreateEditorDevice(IMetaObjectStub stub);

		IEditorDevice CreateEditorDevice(ObjectRef objectRef);

		bool TryModifyAndSave<TEditor>(TEditor editor, Action<TEditor> execute) where TEditor : IEditor;

		bool TryModifyAndSave<TEditor>(TEditor editor, Func<TEditor, bool> execute) where TEditor : IEditor;

		bool TryModifyAndSave<TObject>(ObjectRef objectRef, Action<IEditorObject<TObject>> execute) where TObject : class;

		bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Action<IEditorObject<TObject>> execute) where TObject : class;

		bool TryModifyAndSave<TObject>(ObjectRef objectRef, Func<IEditorObject<TObject>, bool> execute) where TObject : class;

		bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Func<IEditorObject<TObject>, bool> execute) where TObject : class;

		bool TryModifyAndSaveDevice(ObjectRef objectRef, Action<IEditorDevice> execute);

		bool TryModifyAndSaveDevice(ObjectRef objectRef, Func<IEditorDevice, bool> execute);

		bool TryModifyAndSaveDevice(IMetaObjectStub stub, Action<IEditorDevice> execute);

		bool TryModifyAndSaveDevice(IMetaObjectStub stub, Func<IEditorDevice, bool> execute);
	}
}
