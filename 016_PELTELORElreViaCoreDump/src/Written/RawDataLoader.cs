// Written for this build: the raw-data loader the part's AreaDataLoader reads memory areas with (the part is a fragment of the core dump plug-in).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
    /// <summary>Reads raw bytes of a memory area of an application logged in on a controller.</summary>
    internal static class RawDataLoader
    {
        /// <summary>
        /// Reads exactly nSize bytes of the area from the offset on. Throws a <see cref="LoadingRawDataException"/>:
        /// NoMonitoring when the application is not logged in; BUFFER_OVERFLOW when the request does not fit the
        /// controller's communication buffer or the controller's memory ends before the last byte.
        /// </summary>
        internal static byte[] LoadFromOnlineApplication(IOnlineApplication onlineApplication, ushort usArea, int nOffset, int nSize)
        {
            IOnlineApplication22 app = onlineApplication as IOnlineApplication22;
            if (app == null || !app.IsLoggedIn)
                throw new LoadingRawDataException(VarRefState.NoMonitoring, "The application is not logged in.");
            if (nOffset < 0 || nSize < 0)
                throw new ArgumentOutOfRangeException(nOffset < 0 ? "nOffset" : "nSize");
            IOnlineDevice9 device = app.OnlineDevice as IOnlineDevice9;
            if (device != null && nSize > device.CommunicationBufferSize)
                throw new LoadingRawDataException(VarRefState.BUFFER_OVERFLOW, "The request does not fit the communication buffer.");

            int nPointerSize = (APEnvironment.LanguageModelMgr.GetCompileContext(app.ApplicationGuid) as Core.LanguageModel.ICompileContext10)?.PointerSize ?? 4;
            byte[] result = new byte[nSize];
            int nRead = 0;
            while (nRead < nSize)
            {
                int readSize;
                byte[] data = app.ReadFromArea(nPointerSize, usArea, nOffset + nRead, nSize - nRead, out readSize);
                if (data == null || readSize <= 0)
                    throw new LoadingRawDataException(VarRefState.BUFFER_OVERFLOW, string.Format("Area {0} cannot be read at offset {1}.", usArea, nOffset + nRead));
                Array.Copy(data, 0, result, nRead, readSize);
                nRead += readSize;
            }
            return result;
        }
    }
}
