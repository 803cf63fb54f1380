/*
 * Returns the first editor view that the engine frame reports for an object, by project handle and
 * GUID, that is of the requested type; the stub overload forwards the stub's handle and GUID.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace CodeBase.Helper
{
    public static class EditorViewHelper
    {
        public static TEditorView FindEditorView<TEditorView>(int projectHandle, Guid objectGuid)
            where TEditorView : class
        {
            foreach (IEditorView editorView in AP.Engine.Frame.GetEditorViews(projectHandle, objectGuid))
            {
                if (editorView is TEditorView view)
                {
                    return view;
                }
            }

            // No view of that type, or a null stub, gives null, since TEditorView is a class.
            return default;
        }

        public static TEditorView FindEditorView<TEditorView>(IMetaObjectStub stub)
            where TEditorView : class
        {
            if (stub == null)
            {
                return default;
            }

            return FindEditorView<TEditorView>(stub.ProjectHandle, stub.ObjectGuid);
        }
    }
}
