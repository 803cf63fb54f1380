// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using Fdt.Dtm.Functions;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The events of the DTMs of a list (the sender is the list; the DTM is named by its id).</summary>
    public class DTMListEvents
    {
        public event DTMProgressEventHandler DTMProgress;
        public event DTMDeviceTypeInfoChangedEventHandler DTMDeviceTypeInfoChanged;
        public event DTMDownloadFinishedEventHandler DTMDownloadFinished;
        public event DTMUploadFinishedEventHandler DTMUploadFinished;
        public event DTMErrorEventHandler DTMError;
        public event DTMFunctionFinishedEventHandler DTMFunctionFinished;
        public event DTMNavigationEventHandler DTMNavigation;
        public event DTMParameterChangedEventHandler DTMParameterChanged;
        public event DTMPrintEventHandler DTMPrint;
        public event DTMStateChangedEventHandler DTMStateChanged;

        internal void RaiseProgress(object sender, string dtmId, int nProgress, string message, bool bShow)
        {
            DTMProgress?.Invoke(sender, dtmId, nProgress, message, bShow);
        }

        internal void RaiseDownloadFinished(object sender, string dtmId, bool bSuccess)
        {
            DTMDownloadFinished?.Invoke(sender, dtmId, bSuccess);
        }

        internal void RaiseUploadFinished(object sender, string dtmId, bool bSuccess)
        {
            DTMUploadFinished?.Invoke(sender, dtmId, bSuccess);
        }

        internal void RaiseError(object sender, string dtmId, string message)
        {
            DTMError?.Invoke(sender, dtmId, message);
        }

        internal void RaiseFunctionFinished(object sender, string dtmId, string functionId, bool bSuccess, FunctionResult result)
        {
            DTMFunctionFinished?.Invoke(sender, dtmId, functionId, bSuccess, result);
        }

        internal void RaiseParameterChanged(object sender, string dtmId)
        {
            DTMParameterChanged?.Invoke(sender, dtmId);
        }

        internal void RaiseStateChanged(object sender, string dtmId, DTMStateEnum state, CommunicationError error)
        {
            DTMStateChanged?.Invoke(sender, dtmId, state, error);
        }

        internal void RaiseNavigation(object sender, string dtmId)
        {
            DTMNavigation?.Invoke(sender, dtmId);
        }

        internal void RaisePrint(object sender, string dtmId, string functionId)
        {
            DTMPrint?.Invoke(sender, dtmId, functionId);
        }

        internal void RaiseDeviceTypeInfoChanged(object sender, string dtmId)
        {
            DTMDeviceTypeInfoChanged?.Invoke(sender, dtmId);
        }
    }
}
