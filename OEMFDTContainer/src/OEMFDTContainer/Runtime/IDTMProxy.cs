// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using Fdt.Dtm;
using Fdt.Dtm.Functions;

namespace OEMFDTContainer.Runtime
{
    /// <summary>A handle on an instantiated DTM; disposing it releases the handle (not the DTM).</summary>
    public interface IDTMProxy : IDisposable
    {
        string DTMID { get; }

        /// <summary>The tag (name) of the DTM instance.</summary>
        string TAG { get; set; }

        TypeInfoProvider DTMDeviceTypeInfo { get; }

        DTMStateEnum DTMState { get; }

        bool IsOnline { get; }

        bool IsBusy { get; }

        SupportedTransfer SupportedOnlineTransfer { get; }

        void GoOnline(ConnectMode mode);

        /// <summary>Goes offline; a DTM busy with a transfer refuses unless forced (<see cref="Exceptions.DTMOfflineRequestException"/>).</summary>
        void GoOffline(bool bForce);

        /// <summary>Reads the device's parameters into the DTM (the DTM must be online).</summary>
        void UploadParameters();

        /// <summary>Writes the DTM's parameters to the device (the DTM must be online).</summary>
        void DownloadParameters();

        /// <summary>Cancels a running transfer; false when there is none.</summary>
        bool CancelOperation();

        /// <summary>Writes the DTM's data set through the environment's database.</summary>
        void Save();

        DTMFunctionList DTMFunctions { get; }

        ReportList AvailableReports { get; }

        /// <summary>The id of the function the DTM opens by default (a number as text; empty without one).</summary>
        string DefaultFunctionId { get; }

        void ExecuteFunction(ExecutableFunction function);

        bool IsGUIOpened { get; }

        void CloseAllGUIs();

        bool HasCommChannels { get; }

        ICommChannelProxyList CommChannels { get; }
    }
}
