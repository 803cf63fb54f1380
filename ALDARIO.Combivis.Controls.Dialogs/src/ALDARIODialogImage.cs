// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 086: the image of a dialog.
namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>The image a dialog shows beside its text.</summary>
    public enum ALDARIODialogImage
    {
        None,
        Info,
        Question,
        Warning,
        Error
    }
}
