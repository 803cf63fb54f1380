namespace CodeBase.Extensions
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Contains the extension methods for <see cref="IEditorManager"/>.
    /// </summary>
    public static class EditorManagerExtension
    {
        /// <summary>
        /// Gets the opened current editor of the project object.
        /// </summary>
        /// <param name="editorManager">The editor manager.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectId">The object id.</param>
        /// <returns>The opened editor; or null if the editor is closed.</returns>
        public static IEditor GetCurrentEditor(this IEditorManager editorManager, int projectHandle, Guid objectId)
        {
            // Several editors can be open for one object; one that holds the object for modifying
            // is preferred.
            var editors = editorManager.GetEditors(projectHandle, objectId);
            foreach (var editor in editors)
            {
                if (editor.GetObjectToRead().IsToModify)
                {
                    return editor;
                }
            }

            // With no modifying editor, the first editor is returned, or null when there is none.
            return editors.FirstOrDefault();
        }
    }
}
