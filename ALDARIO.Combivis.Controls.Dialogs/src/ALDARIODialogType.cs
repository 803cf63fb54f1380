// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 086: the buttons of a dialog.
namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>The buttons a dialog offers.</summary>
    public enum ALDARIODialogType
    {
        OK,
        OKCancel,
        YesNo
    }
}
