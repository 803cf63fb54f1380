/*
 * Keeps one editor per ObjectRef so several objects can be edited together and saved in one pass.
 * A new editor is created through the editor helper, stored, and registered with the engine's
 * editor manager. SaveAllEditors then saves each editor whose object still exists, closes every
 * one with the editor manager, and empties the group.
 */
using System;
using System.Collections.Generic;
using CodeObject;
using PELTELOR.ElreVia.Core.Objects;
using CommunityToolkit.Diagnostics;


namespace CdsObjectsHelper.Editors
{
	internal class GroupEditors : IGroupEditors
	{
		private readonly Dictionary<ObjectRef, IEditor> editors = new Dictionary<ObjectRef, IEditor>();

		public IReadOnlyCollection<IEditor> Editors => editors.Values;

		public IEditorObject<TObject> GetEditorObject<TObject>(ObjectRef objectRef) where TObject : class
			=> GetOrCreateEditor(objectRef: objectRef, create: AP.ObjectHelper.Editor.CreateEditor<TObject>);

		public IEditorObject<TObject> GetEditorObject<TObject>(IMetaObjectStub stub) where TObject : class
		{
			Guard.IsNotNull(stub, nameof(stub));
			ObjectRef objectRef = ObjectRef.ToObjectRef(stub);
			return GetEditorObject<TObject>(objectRef);
		}

		public IEditorDevice GetEditorDevice(ObjectRef objectRef)
			=> GetOrCreateEditor(objectRef: objectRef, create: AP.ObjectHelper.Editor.CreateEditorDevice);

		public IEditorDevice GetEditorDevice(IMetaObjectStub stub)
		{
			Guard.IsNotNull(stub, nameof(stub));
			ObjectRef objectRef = ObjectRef.ToObjectRef(stub);
			return GetEditorDevice(objectRef);
		}

		public void SaveAllEditors(bool commit)
		{
			foreach (IEditor editor in Editors)
			{
				// An editor whose object no longer exists is closed without saving.
				if(ObjectRef.ToObjectRef(editor).Exists())
					editor.Save(commit);
				AP.Engine.EditorManager.CloseEditor(editor);
			}
			editors.Clear();
		}

		private TEditor GetOrCreateEditor<TEditor>(ObjectRef objectRef, Func<ObjectRef, TEditor> create) where TEditor : IEditor
		{
			TEditor editor = GetEditor<TEditor>(objectRef);
			if (editor == null)
			{
				editor = create(objectRef);
				editors.Add(objectRef, editor);
				AP.Engine.EditorManager.AddEditor(editor);
			}
			return editor;
		}

		private TEditor GetEditor<TEditor>(ObjectRef objectRef) where TEditor : IEditor
		{
			if (editors.TryGetValue(objectRef, out var editor))
				return (TEditor)editor;
			return default;
		}
	}
}
