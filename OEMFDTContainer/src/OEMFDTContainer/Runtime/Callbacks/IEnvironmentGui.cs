// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using Fdt.Dtm.Functions;
using Fdt.Frame.Ui;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;

namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>The windows, dialogs, messages and progress the environment shows for the DTMs.</summary>
    public interface IEnvironmentGui
    {
        IEnvironmentWindow OpenWindow(string stDtmId, string stCaption, string stFunctionId, bool isDefaultOfflineWindow, bool isDefaultOnlineWindow, bool captionIsApplicationId, bool sizable, IEnvironmentWindowCallback callback);

        IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback);

        ResultMessageEnum ShowDialog(string dtmID, string text, string caption, MessageButtonsEnum buttons, MessageTypeEnum icon, DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext);

        IProgressUi ShowProgress(string dtmId, string caption, CancelEventHandler cancelCallback);

        string GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID);

        bool NotifyUiFunctionFailedToClose(string dtmId, UiFunction uiFunction, string dtmTag, bool unexpectedError);
    }
}
