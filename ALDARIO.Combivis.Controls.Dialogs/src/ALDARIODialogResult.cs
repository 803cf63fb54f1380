// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 086: the button chosen in a dialog.
namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>The button the user chose.</summary>
    public enum ALDARIODialogResult
    {
        OK,
        Cancel,
        Yes,
        No
    }
}
