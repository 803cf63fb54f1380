// Stand-in of the licence-dongle runtime API (not the real library): no runtime on this machine, so no subsystem, container or licence is found.
using System;

namespace CodeMeter
{
    /// <summary>
    /// Entry of the API. The stand-in has no licence runtime behind it: an access gives no handle, lists are empty,
    /// every licence transfer fails, and the last error says why.
    /// </summary>
    public class Api
    {
        ErrorCodes2 _lastError = ErrorCodes2.CMERROR_NO_ERROR;

        bool Fail(ErrorCodes2 error)
        {
            _lastError = error;
            return false;
        }

        /// <summary>The licence servers answering in the network: none.</summary>
        public string[] CmGetServers(CmGetServersOption option)
        {
            return new string[0];
        }

        /// <summary>An access to the subsystem, a container or a licence: there is no runtime, so none (null).</summary>
        public HCMSysEntry CmAccess2(CmAccessOption option, CmAccess2 access)
        {
            Fail(ErrorCodes2.CMERROR_NO_CM_FOUND);
            return null;
        }

        /// <summary>An access to a container: there is no runtime, so none (null).</summary>
        public HCMSysEntry CmAccess(CmAccessOption option, CmAccess access)
        {
            Fail(ErrorCodes2.CMERROR_NO_CM_FOUND);
            return null;
        }

        public bool CmRelease(HCMSysEntry entry)
        {
            return entry != null || Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
        }

        /// <summary>The runtime's version: a handle is never given out, so there is none to read.</summary>
        public Version CmGetVersion(HCMSysEntry entry)
        {
            Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
            return null;
        }

        public CmBoxInfo[] CmGetBoxes(HCMSysEntry entry, CmGetBoxesOption option)
        {
            Fail(entry == null ? ErrorCodes2.CMERROR_INVALID_HANDLE : ErrorCodes2.CMERROR_BOX_NOT_FOUND);
            return new CmBoxInfo[0];
        }

        public CmBoxEntry[] CmGetBoxContents(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box)
        {
            Fail(ErrorCodes2.CMERROR_BOX_NOT_FOUND);
            return new CmBoxEntry[0];
        }

        public CmBoxEntry2[] CmGetBoxContents2(HCMSysEntry entry, CmGetBoxContentsOption option, uint firmCode, CmBoxInfo box)
        {
            Fail(ErrorCodes2.CMERROR_BOX_NOT_FOUND);
            return new CmBoxEntry2[0];
        }

        /// <summary>Information on a handle: a handle is never given out, so there is none (null).</summary>
        public object CmGetInfo(HCMSysEntry entry, CmGetInfoOption option)
        {
            Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
            return null;
        }

        public ErrorCodes2 CmGetLastErrorCode2()
        {
            return _lastError;
        }

        public bool CmLtCreateContext(HCMSysEntry entry, CmLtFlags flags, CmLtRequest request, byte[] options, out byte[] context)
        {
            context = null;
            return Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
        }

        public bool CmLtDoTransfer(HCMSysEntry entry, CmLtFlags flags, CmLtTransfer transfer, byte[] request, out byte[] result)
        {
            result = null;
            return Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
        }

        public bool CmLtImportUpdate(HCMSysEntry entry, CmLtFlags flags, byte[] update)
        {
            return Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
        }

        public bool CmLtCreateReceipt(HCMSysEntry entry, CmLtFlags flags, CmLtRequest request, out byte[] receipt)
        {
            receipt = null;
            return Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
        }

        public bool CmLtConfirmTransfer(HCMSysEntry entry, CmLtFlags flags, byte[] receipt)
        {
            return Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
        }

        public bool CmLtCleanup(HCMSysEntry entry, CmLtCleanupOption option)
        {
            return Fail(ErrorCodes2.CMERROR_INVALID_HANDLE);
        }
    }
}
