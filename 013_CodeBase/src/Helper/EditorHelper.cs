/*
 * Creates GenericEditor instances for an object given by project handle and GUID, directly or from
 * a stub. It also keeps two obsolete wrappers that check their arguments and hand the change to
 * GenericEditor.TryModifyAndSaveObject.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

using CodeBase.Extensions;
using CodeBase.Objects;

using NetExtensions;

namespace CodeBase.Helper
{
    public static class EditorHelper
    {
        public static GenericEditor ToGenericEditor(int projectHandle, Guid objectGuid)
        {
            return new GenericEditor(projectHandle, objectGuid);
        }

        public static GenericEditor ToGenericEditor(this IMetaObjectStub stub)
        {
            // A null stub returns null rather than throwing, so callers must check before chaining
            // a call on the result.
            if (stub == null)
            {
                return null;
            }

            return new GenericEditor(stub.ProjectHandle, stub.ObjectGuid);
        }

        [Obsolete("Use IEditorHelper.TryModifyAndSaveObject() or IEditorHelper.TryModifyAndSaveObject().")]
        public static bool TryModifyAndSaveObject(IMetaObjectStub stub, Func<IEditor, bool> modifyObject)
        {
            // Checked first because ToGenericEditor returns null for a null stub, and the chained
            // call would then fail with NullReferenceException instead of an argument error.
            stub.RequireArgNotNull(nameof(stub));
            modifyObject.RequireArgNotNull(nameof(modifyObject));

            return ToGenericEditor(stub).TryModifyAndSaveObject(modifyObject);
        }

        [Obsolete("Use IEditorHelper.TryModifyAndSaveObject() or IEditorHelper.TryModifyAndSaveObject().")]
        public static void TryModifyAndSaveObject(IMetaObjectStub stub, Action<IEditor> modifyObject)
        {
            stub.RequireArgNotNull(nameof(stub));
            modifyObject.RequireArgNotNull(nameof(modifyObject));

            ToGenericEditor(stub).TryModifyAndSaveObject(modifyObject);
        }
    }
}
