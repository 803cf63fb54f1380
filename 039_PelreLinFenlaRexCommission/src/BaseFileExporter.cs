/*
 * Builds the header that starts an exported file, and leaves room for a payload after it. The
 * header holds five fields, each written as one length byte followed by its bytes: the format
 * version, the version of the core assembly, the device type as raw BitConverter bytes, the device
 * id, and the device version. WritePrefix sizes a single buffer for the header plus contentLength
 * payload bytes and fills it through chained Write calls. Through its out offset it reports where
 * the caller must start writing the payload. FileImporter reads these fields back in the same
 * order, treating the first two as the storage and product versions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission
{
    internal class BaseFileExporter
    {
        protected readonly string _fileName;
        /// <summary>
        /// Virtual, so a subclass exporter can stamp a different format version into the first
        /// header field.
        /// </summary>
        protected virtual string FORMAT_VERSION
        {
            get
            {
                return "1.0.0.0";
            }
        }
        
        public BaseFileExporter(string fileName)
        {            
            this._fileName = fileName;
        }

        protected byte[] WritePrefix(IDeviceObject devObj, int contentLength, Encoding encoding, out int offset)
        {
            var formatVer = encoding.GetBytes(FORMAT_VERSION);
            var storageVer = encoding.GetBytes(GetCoreVersion());
            var deviceType = BitConverter.GetBytes(devObj.DeviceIdentification.Type);
            var deviceId = encoding.GetBytes(devObj.DeviceIdentification.Id);
            var deviceVer = encoding.GetBytes(devObj.DeviceIdentification.Version);

            var userData = new byte[1 + formatVer.Length + 1 + storageVer.Length + 1 + deviceType.Length + 1 + deviceId.Length + 1 + deviceVer.Length + contentLength];
            // After the last Write, offset is the index of the first payload byte; the
            // contentLength bytes from there on stay zero until the caller fills them.
            offset = 0;
            
            offset = Write(userData, new byte[] { (byte)formatVer.Length }, offset);
            offset = Write(userData, formatVer, offset);

            offset = Write(userData, new byte[] { (byte)storageVer.Length }, offset);
            offset = Write(userData, storageVer, offset);

            offset = Write(userData, new byte[] { (byte)deviceType.Length }, offset);
            offset = Write(userData, deviceType, offset);

            offset = Write(userData, new byte[] { (byte)deviceId.Length }, offset);
            offset = Write(userData, deviceId, offset);

            offset = Write(userData, new byte[] { (byte)deviceVer.Length }, offset);
            offset = Write(userData, deviceVer, offset);

            return userData;
        }

        /// <summary>
        /// Copies data into target at offset and returns the index just past it, so calls can be
        /// chained; CopyTo throws if the data does not fit.
        /// </summary>
        protected int Write(byte[] target, byte[] data, int offset)
        {
            data.CopyTo(target, offset);
            return (offset + data.Length);
        }

        /// <summary>
        /// Returns the version of the assembly that defines the runtime type of
        /// APEnvironment.UtilityAllocator, formatted by Version.ToString.
        /// </summary>
        protected string GetCoreVersion()
        {
            var utilType = APEnvironment.UtilityAllocator.GetType();
            var assm = Assembly.GetAssembly(utilType);
            var assmName = assm.GetName();
            var assmVer = assmName.Version;
            return assmVer.ToString();
        }
    }
}
