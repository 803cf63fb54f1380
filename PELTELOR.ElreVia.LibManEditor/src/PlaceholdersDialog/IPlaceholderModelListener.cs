// Missing code of part 141 (library manager editor), written for this build: the placeholder dialog as its controller sees it.
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.PlaceholdersDialog
{
    /// <summary>What the controller tells the view (the dialog), and the object it asks it for.</summary>
    public interface IPlaceholderModelListener
    {
        /// <summary>The placeholders to show.</summary>
        void SetTableModel(PlaceholderModel2 tableModel);

        void SetEnabled(EEditorPosition eEditorPosition, bool bEnable);

        /// <summary>The library manager object being edited, read or to modify; null when it is none of face 5.</summary>
        ILibManObject5 GetLibManObject(bool bToModify);
    }
}
