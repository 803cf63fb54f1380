/*
 * Reversible editor step; the contravariant T lets an action written for a base editor type serve
 * derived editors.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.Base.ParameterList.Editor.UndoRedo
{
    public interface IEditorUndoRedoAction<in T> where T : IEditor
    {
        void Undo(T editor);
        void Redo(T editor);
    }
}
