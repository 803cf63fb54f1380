// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 086: the buttons of a dialog.
namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>The buttons a dialog offers.</summary>
    public enum ALDARIODialogType
    {
        OK,
        OKCancel,
        YesNo,
        // written for part 091 (up/download errors)
        YesNoCancel = 3,
        YesNoCancelIgnoreAll = 4,
        // spellings of part 091's parameter-list editor
        OkCancel = OKCancel,
        Button2 = OKCancel,
        ShowOkCancel = OKCancel,
        ShowYesNo = YesNo,
    }
}
