// Stand-in of the host (IDE core) type IFdtIntegration: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// The FDT integration (a system instance of part 161): device type managers (DTMs) for the devices of a project, their
    /// online state, and the installing of DTMs as devices of the repository.
    /// </summary>
    public interface IFdtIntegration
    {
        /// <summary>Lets the user choose DTMs and installs them; the identifications of the devices made (null when cancelled).</summary>
        IDeviceIdentification[] SelectAndInstallDtms(IWin32Window owner);

        /// <summary>The folder of the FDT files of the program.</summary>
        string GetFdtDirectory();

        /// <summary>Whether the device object of the project has a DTM.</summary>
        bool IsObjectDtmEnabled(int nProjectHandle, Guid objectGuid);

        void SetDtmOnline(int nProjectHandle, Guid objectGuid);

        void SetDtmOffline(int nProjectHandle, Guid objectGuid);

        /// <summary>The state of the device's DTM as a text.</summary>
        string GetDtmStateString(int nProjectHandle, Guid objectGuid);

        event DtmStateChangedEventHandler DtmStateChanged;

        event DtmParamChangedEventHandler DtmParamChanged;

        event DtmEditorClosedEventHandler DtmEditorClosed;
    }
}
