// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 086: the button chosen in a dialog.
namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>The button the user chose.</summary>
    public enum ALDARIODialogResult
    {
        OK,
        Cancel,
        Yes,
        No,
        // written for part 091: "ignore all" of the YesNoCancelIgnoreAll dialog
        IgnoreAll = 4,
        // the spelling of part 091's parameter search
        Ok = OK
    }
}
