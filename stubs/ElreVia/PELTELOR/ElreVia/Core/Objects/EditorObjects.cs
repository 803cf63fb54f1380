// Stand-in of the host (IDE core): IEditor.SetObject as an extension member (the interface has implementers in the repository without it).
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    public static class EditorObjects
    {
        /// <summary>Binds the editor to the object of the project (the editor's own SetObject(int, Guid)); an editor without one cannot be bound.</summary>
        public static void SetObject(this IEditor editor, int nProjectHandle, Guid objectGuid)
        {
            System.Reflection.MethodInfo setObject = editor.GetType().GetMethod("SetObject", new[] { typeof(int), typeof(Guid) });
            if (setObject == null || setObject.IsStatic)
                throw new NotSupportedException("The editor " + editor.GetType().FullName + " cannot be bound to an object.");
            setObject.Invoke(editor, new object[] { nProjectHandle, objectGuid });
        }
    }
}
