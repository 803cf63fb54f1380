// Stand-in of the host (IDE core) type NWLTextCell: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.NWLEditor
{
    /// <summary>A text cell of a network (FBD/LD) editor: edited in place, the edit ended with or without taking the new text.</summary>
    public class NWLTextCell
    {
        public string Text { get; set; }

        /// <summary>The text being typed while the cell is edited.</summary>
        public string EditText { get; set; }

        public bool IsEditing { get; private set; }

        public void BeginEdit()
        {
            EditText = Text;
            IsEditing = true;
        }

        /// <summary>Ends the edit; without <paramref name="bCancel"/> the typed text becomes the cell's text.</summary>
        public void EndEdit(bool bCancel)
        {
            if (!IsEditing)
                return;
            if (!bCancel)
                Text = EditText;
            IsEditing = false;
        }
    }
}
