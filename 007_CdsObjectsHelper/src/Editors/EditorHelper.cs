/*
 * Creates editors for objects and runs a change on an editor so that it is always saved
 * afterwards. Every TryModifyAndSave and TryModifyAndSaveDevice overload builds an editor from an
 * ObjectRef or a stub. Each then ends in the Func overload, which calls the callback and saves in
 * a finally block. Stubs are converted to an ObjectRef first, so both kinds of input reach the
 * same editor constructors.
 */
using System;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using CommunityToolkit.Diagnostics;


namespace CdsObjectsHelper.Editors
{
	[TypeGuid("{689c8472-7776-4fbf-bcce-f0c76bf384e9}")]
	public class EditorHelper : IEditorHelper
	{
		public IEditorObject<TObject> CreateEditor<TObject>(ObjectRef objectRef) where TObject : class
			=> new EditorObject<TObject>(objectRef.ProjectHandle, objectRef.ObjectGuid);

		public IEditorObject<TObject> CreateEditor<TObject>(IMetaObjectStub stub) where TObject : class
		{
			Guard.IsNotNull(stub, nameof(stub));
			return CreateEditor<TObject>(CodeObject.ObjectRef.ToObjectRef(stub));
		}

		public IEditorDevice CreateEditorDevice(IMetaObjectStub stub)
		{
			Guard.IsNotNull(stub, nameof(stub));
			return CreateEditorDevice(CodeObject.ObjectRef.ToObjectRef(stub));
		}

		public IEditorDevice CreateEditorDevice(ObjectRef objectRef)
			=> new EditorDevice(objectRef.ProjectHandle, objectRef.ObjectGuid);

		public bool TryModifyAndSave<TEditor>(TEditor editor, Action<TEditor> execute) where TEditor : IEditor
		{
			Guard.IsNotNull(editor, nameof(editor));
			Guard.IsNotNull(execute, nameof(execute));
			
			// Adapts the Action to the Func overload by always reporting true, so a callback that
			// returns normally always commits.
			return TryModifyAndSave(
				editor: editor,
				execute: e =>
				{
					execute(editor);
					return true;
				});
		}

		public bool TryModifyAndSave<TEditor>(TEditor editor, Func<TEditor, bool> execute) where TEditor : IEditor
		{
			Guard.IsNotNull(editor, nameof(editor));
			Guard.IsNotNull(execute, nameof(execute));

			// commit starts false, so if execute throws, the finally block saves with false and
			// the exception still propagates. Otherwise execute's result decides both the commit
			// and the return value.
			bool commit = false;
			try
			{
				commit = execute(editor);
				return commit;
			}
			finally
			{
				// Runs on every exit path. With an EditorObject it does nothing unless the object
				// was requested for modification.
				editor.Save(commit);
			}
		}

		public bool TryModifyAndSave<TObject>(ObjectRef objectRef, Action<IEditorObject<TObject>> execute) where TObject : class
		{
			Guard.IsNotNull(execute, nameof(execute));
			IEditorObject<TObject> editor = CreateEditor<TObject>(objectRef);
			return TryModifyAndSave(editor: editor, execute: execute);
		}

		public bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Action<IEditorObject<TObject>> execute) where TObject : class
		{
			Guard.IsNotNull(stub, nameof(stub));
			Guard.IsNotNull(execute, nameof(execute));
			IEditorObject<TObject> editor = CreateEditor<TObject>(stub);
			return TryModifyAndSave(editor: editor, execute: execute);
		}

		public bool TryModifyAndSave<TObject>(ObjectRef objectRef, Func<IEditorObject<TObject>, bool> execute) where TObject : class
		{
			Guard.IsNotNull(execute, nameof(execute));
			IEditorObject<TObject> editor = CreateEditor<TObject>(objectRef);
			return TryModifyAndSave(editor: editor, execute: execute);
		}

		public bool TryModifyAndSave<TObject>(IMetaObjectStub stub, Func<IEditorObject<TObject>, bool> execute) where TObject : class
		{
			Guard.IsNotNull(stub, nameof(stub));
			Guard.IsNotNull(execute, nameof(execute));
			IEditorObject<TObject> editor = CreateEditor<TObject>(stub);
			return TryModifyAndSave(editor: editor, execute: execute);
		}

		public bool TryModifyAndSaveDevice(ObjectRef objectRef, Action<IEditorDevice> execute)
		{
			Guard.IsNotNull(execute, nameof(execute));
			// Same pattern as the generic overloads, but the editor is an EditorDevice, so the
			// callback can use connector and parameter lookups.
			IEditorDevice editor = CreateEditorDevice(objectRef);
			return TryModifyAndSave(editor: editor, execute: execute);
		}

		public bool TryModifyAndSaveDevice(ObjectRef objectRef, Func<IEditorDevice, bool> execute)
		{
			Guard.IsNotNull(execute, nameof(execute));
			IEditorDevice editor = CreateEditorDevice(objectRef);
			return TryModifyAndSave(editor: editor, execute: execute);
		}

		public bool TryModifyAndSaveDevice(IMetaObjectStub stub, Action<IEditorDevice> execute)
		{
			Guard.IsNotNull(stub, nameof(stub));
			Guard.IsNotNull(execute, nameof(execute));
			IEditorDevice editor = CreateEditorDevice(stub);
			return TryModifyAndSave(editor: editor, execute: execute);
		}

		public bool TryModifyAndSaveDevice(IMetaObjectStub stub, Func<IEditorDevice, bool> execute)
		{
			Guard.IsNotNull(stub, nameof(stub));
			Guard.IsNotNull(execute, nameof(execute));
			IEditorDevice editor = CreateEditorDevice(stub);
			return TryModifyAndSave(editor: editor, execute: execute);
		}
	}
}
