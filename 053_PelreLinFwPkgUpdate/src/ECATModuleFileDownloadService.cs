/*
 * Rewrites a package stream in place before it is downloaded, but only when its first four bytes
 * equal CUSTOM_HEADER and the selected node's device identification type is 68. The fourth header
 * byte is replaced by a four-byte extended header ending in the node index plus one, and the rest
 * of the file moves up three bytes. The base class calls this hook on each opened stream before it
 * creates the download.
 */
namespace PelreLin.FwPkg.Update
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using System.IO;
    using System.Linq;

    class ECATModuleFileDownloadService : FileDownloadService
    {
        private readonly byte[] CUSTOM_HEADER = { 0x46, 0x57, 0x55, 0x00 }; // "FWU"
        private readonly int FIX_HEADER_LENGTH = 3;
        private readonly int EXTENDED_HEADER_LENGTH = 4;
        public ECATModuleFileDownloadService(IProgressCallback2 proressCallback, IMessageServiceWithKeys msgService) : base(proressCallback, msgService)
        {
        }
        protected override void ProcessFile(Stream authFileStream)
        {
            try
            {
                // Read first 4 bytes for comparison
                byte[] header = new byte[FIX_HEADER_LENGTH +1];
                authFileStream.Position = 0;
                authFileStream.Read(header, 0, FIX_HEADER_LENGTH + 1);

                // If the header is not "FWU", do not process it as CVX90000 or other devices
                if (!header.SequenceEqual(CUSTOM_HEADER))
                {
                    return;
                }

                ISVNode targetSlaveNode = APEnvironment.PSHelper.GetSelectedNode();
                if (targetSlaveNode == null)
                {
                    return;
                }

                // Only process ECAT CRM
                if (APEnvironment.DeviceObjectHelper.GetDeviceObject(targetSlaveNode.ObjectGuid).DeviceIdentification.Type != 68)
                {
                    return;
                }

                // Example: a 100-byte stream gives 96 payload bytes (positions 4–99), which end up
                // at positions 7–102 behind the new header at 3–6, so the stream grows to 103
                // bytes.
                int fileLength = (int)authFileStream.Length - (FIX_HEADER_LENGTH + 1);
                byte[] fileData = new byte[fileLength];
                authFileStream.Read(fileData, 0, fileLength);

                // Make new header
                byte[] newHeader = { 0x03, 0x00, 0x01, (byte)(targetSlaveNode.Index + 1) };
                authFileStream.Position = FIX_HEADER_LENGTH;
                authFileStream.Write(newHeader, 0, EXTENDED_HEADER_LENGTH);
                authFileStream.Write(fileData, 0, fileLength);
            }
            finally
            {
                // Reset on every path, including the early returns, so the download reads from the
                // start.
                authFileStream.Position = 0;
            }
        }
        
    }
}
