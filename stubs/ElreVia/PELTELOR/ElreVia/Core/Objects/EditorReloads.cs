// Stand-in of the host (IDE core) type EditorReloads: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Reload of an editor, a member of IEditor as the parts call it. IEditor has many implementers in the repository
    /// without it, so it is an extension member: an editor that has a Reload() of its own is asked to reload.
    /// </summary>
    public static class EditorReloads
    {
        /// <summary>Shows the editor's object again as it is stored (the editor's own Reload(), when it has one).</summary>
        public static void Reload(this IEditor editor)
        {
            System.Reflection.MethodInfo reload = editor.GetType().GetMethod("Reload", System.Type.EmptyTypes);
            if (reload != null && !reload.IsStatic)
                reload.Invoke(editor, null);
        }
    }
}
