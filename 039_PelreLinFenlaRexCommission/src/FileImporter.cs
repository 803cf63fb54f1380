/*
 * Reads an exported file and checks its header before a subclass parses the payload. The layout is
 * one hash-length byte and an MD5 hash of everything after the hash. Then come length-prefixed
 * fields: the format version, the product version, the device type, the device id and the device
 * version. LoadAndValidatePrefix loads these in file order, each loader moving a shared position
 * forward by ref, and checks each value against the target device right after loading it. Try
 * methods return their failures as out exceptions, which the caller rethrows. Read turns
 * out-of-range reads into a FormatException.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Commission
{
    public class FileImporter
    {
        private readonly string _fileName;
        /// <summary>
        /// Upper bound for the hash-length byte; an MD5 hash is 16 bytes.
        /// </summary>
        private const int HASH_SIZE_128 = 128;
        /// <summary>
        /// Newest format accepted by ValidateStorageVersion, compared by major and minor only; a
        /// subclass may override it.
        /// </summary>
        protected virtual string FORMAT_VERSION
        {
            get
            {
                return "1.0.0.0";
            }
        }

        public FileImporter(string fileName)
        {
            this._fileName = fileName;
        }

        /// <summary>
        /// The order of steps follows the file layout, since each loader starts where the previous
        /// one stopped; on success the returned position is the first payload byte.
        /// </summary>
        protected byte[] LoadAndValidatePrefix(IDeviceObject5 devObj, out int position)
        {
            if (devObj == null)
            {
                throw new InValidDeviceObjectException();
            }

            byte[] contents;
            Exception exception;
            if (!TryLoadContents(_fileName, out contents, out exception))
            {
                throw exception;
            }

            position = 0;
            byte[] hash;
            if (!TryLoadChecksum(contents, ref position, out hash, out exception))
            {
                throw exception;
            }

            // The checksum is checked before any field is parsed, so a change to any byte after
            // the hash fails here with the unauthorized-modification message.
            ValidateCheckSum(hash, contents);

            Version storageVer, productVer;
            if (!TryLoadStorageVersion(contents, ref position, out storageVer, out productVer, out exception))
            {
                throw exception;
            }

            ValidateStorageVersion(storageVer, productVer);

            var deviceType = -1;
            if (!TryLoadDeviceType(contents, ref position, out deviceType, out exception))
            {
                throw exception;
            }

            ValidateDeviceType(deviceType, devObj.DeviceIdentificationNoSimulation.Type);

            var deviceId = String.Empty;
            if (!TryLoadDeviceId(contents, ref position, out deviceId, out exception))
            {
                throw exception;
            }

            ValidateDeviceId(deviceId, devObj.DeviceIdentificationNoSimulation.Id);

            Version deviceVer;
            if (!TryLoadDeviceVersion(contents, ref position, out deviceVer, out exception))
            {
                throw exception;
            }

            // Also throws if the device's own version string cannot be parsed as a Version.
            ValidateDeviceVersion(deviceVer, new Version(devObj.DeviceIdentificationNoSimulation.Version));
            return contents;
        }

        /// <summary>
        /// Returns null for a null model, which makes LoadAndValidatePrefix throw
        /// InValidDeviceObjectException; throws the same exception when the object cannot be read
        /// or is not an IDeviceObject5.
        /// </summary>
        protected static IDeviceObject5 GetDeviceObject(ICommissionDataModel dataModel)
        {
            if (dataModel == null)
            {
                return null;
            }

            var metaObject = APEnvironment.ObjectMgr.GetObjectToRead(dataModel.MetaObjectStub.ProjectHandle, dataModel.MetaObjectStub.ObjectGuid);
            if (metaObject == null || metaObject.Object == null)
            {
                throw new InValidDeviceObjectException();
            }

            var devObj = metaObject.Object as IDeviceObject5;
            if (devObj == null)
            {
                throw new InValidDeviceObjectException();
            }

            return devObj;
        }

        private bool TryLoadDeviceVersion(byte[] contents, ref int position, out Version deviceVer, out Exception exception)
        {
            deviceVer = null;
            exception = null;

            try
            {
                byte[] deviceVerBytes;
                position = Read(contents, position, out deviceVerBytes);
                deviceVer = GetVersion(deviceVerBytes);
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }

            return true;
        }

        private void ValidateDeviceVersion(Version deviceVer, Version targetDeviceVer)
        {
            if (!IsCompatibleVersion(deviceVer, targetDeviceVer))
            {
                throw new IncompatibleVersionException(Resources.IMPORT_ERROR_INCOMPATIBLE_DEVICE_VERSION);
            }
        }

        /// <summary>
        /// An empty id is rejected as an unknown format.
        /// </summary>
        private bool TryLoadDeviceId(byte[] contents, ref int position, out string deviceId, out Exception exeption)
        {
            deviceId = null;
            exeption = null;
            try
            {
                byte[] deviceIdBytes;
                position = Read(contents, position, out deviceIdBytes);
                deviceId = GetString(deviceIdBytes);

                if(String.IsNullOrEmpty(deviceId))
                {
                    exeption = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                    return false;
                }
            }
            catch (Exception ex)
            {
                exeption = ex;
                return false;
            }

            return true;
        }

        private void ValidateDeviceId(string deviceId, string targetDevId)
        {
            // Case-sensitive comparison; a different id throws the same not-match error as a
            // different device type.
            if (!targetDevId.Equals(deviceId, StringComparison.InvariantCulture))
            {
                throw new DeviceTypeNotMatchException(Resources.IMPORT_ERROR_DEVICE_OBJECT_NOT_MATCH);
            }
        }

        /// <summary>
        /// The field must hold at least four bytes for GetInt32; any bytes past the fourth are
        /// ignored.
        /// </summary>
        private bool TryLoadDeviceType(byte[] contents, ref int position, out int deviceType, out Exception exception)
        {
            deviceType = -1;
            exception = null;

            try
            {
                byte[] deviceTypeBytes;
                position = Read(contents, position, out deviceTypeBytes);
                deviceType = GetInt32(deviceTypeBytes);
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }

            return true;
        }

        private void ValidateDeviceType(int deviceType, int targetDevType)
        {
            if (targetDevType != deviceType)
            {
                throw new DeviceTypeNotMatchException(Resources.IMPORT_ERROR_DEVICE_OBJECT_NOT_MATCH);
            }
        }

        /// <summary>
        /// Reads two consecutive fields: the format version the file was written with, then a
        /// product version that is used only in the incompatibility message.
        /// </summary>
        private bool TryLoadStorageVersion(byte[] contents, ref int position, out Version storageVer, out Version productVer, out Exception exception)
        {
            storageVer = null;
            productVer = null;
            exception = null;

            try
            {
                byte[] storageVerBytes;
                position = Read(contents, position, out storageVerBytes);

                storageVer = GetVersion(storageVerBytes);

                if (storageVer == null)
                {
                    exception = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                    return false;
                }

                position = Read(contents, position, out storageVerBytes);
                productVer = GetVersion(storageVerBytes);
                if (productVer == null)
                {
                    exception = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                    return false;
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }

            return true;
        }

        private void ValidateStorageVersion(Version storageVer, Version productVer)
        {
            var targetVer = new Version(FORMAT_VERSION);
            if (storageVer.Major > targetVer.Major || (storageVer.Major == targetVer.Major && storageVer.Minor > targetVer.Minor))
            {
                throw new FormatException(string.Format(CultureInfo.CurrentCulture, Resources.IMPORT_ERROR_INCOMPABILE_FILE, productVer));
            }
        }

        /// <summary>
        /// The file must exist and be longer than two bytes, and is read whole in one Read call. A
        /// short read counts as a format error, while errors opening the stream propagate
        /// unchanged.
        /// </summary>
        private bool TryLoadContents(string fileName, out byte[] contents, out Exception exception)
        {
            contents = new byte[0];
            exception = null;
            if (!File.Exists(fileName))
            {
                exception = new FileNotFoundException(fileName);
                return false;
            }

            using (FileStream stream = new FileStream(_fileName, FileMode.Open, FileAccess.Read))
            {
                if (stream.Length <= 2)
                {
                    exception = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                    return false;
                }
              
                try
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    contents = new byte[stream.Length];
                    if (stream.Read(contents, 0, contents.Length) != contents.Length)
                    {
                        exception = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                        return false;
                    }
                }
                catch(Exception ex)
                {
                    exception = ex;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The first byte is the hash length, from 1 to 128, and must fit in the rest of the file.
        /// For example, a leading 0x10 takes bytes 1 to 16 as the hash, and position becomes 17.
        /// </summary>
        private bool TryLoadChecksum(byte[] contents, ref int position, out byte[] hash, out Exception exception)
        {
            hash = null;
            exception = null;
            try
            {
                var hashSize = contents[0];
                if (hashSize == 0 || hashSize > HASH_SIZE_128 || hashSize > contents.Length - 1)
                {
                    exception = new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                    return false;
                }

                position++;
                hash = new byte[hashSize];
                Array.Copy(contents, 1, hash, 0, hashSize);
                position += hashSize;
            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }

            return true;
        }

        private void ValidateCheckSum(byte[] hash, byte[] contents)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Hashes every byte after the stored hash through the end of the file. For a
                // 100-byte file with a 16-byte hash, that is bytes 17 to 99. Because MD5 output is
                // 16 bytes, a stored hash of any other length never matches.
                if (!md5.ComputeHash(contents.SubArray(hash.Length + 1, contents.Length - hash.Length - 1)).SequenceEqual(hash))
                {
                    throw new FormatException(Resources.IMPORT_ERROR_UNAUTHORIZED_MODIFICATION);
                }
            }
        }

        private bool IsCompatibleVersion(Version srcVer, Version destVer)
        {
            return (srcVer.Major == destVer.Major) &&
                   (srcVer.Minor == destVer.Minor) &&
                   (srcVer.Revision <= destVer.Revision);
        }

        /// <summary>
        /// With length left at -1, the byte at offset is taken as the field length (0 to 255) and
        /// skipped. For example, bytes 3,'a','b','c' at offset k give "abc" and return k + 4. An
        /// explicit length reads that many bytes with no length byte.
        /// </summary>
        protected int Read(byte[] src, int offset, out byte[] data, int length = -1)
        {
            try
            {
                if (length == -1)
                {
                    length = src[offset];
                    offset++;
                }

                data = src.SubArray(offset, length);
                offset += length;
            }
            catch (Exception ex)
            {
                // Index and argument errors from reading past the end become a FormatException;
                // any other exception is rethrown unchanged.
                if (ex is IndexOutOfRangeException ||
                    ex is ArgumentOutOfRangeException ||
                    ex is ArgumentException)
                {
                    throw new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
                }

                throw;
            }

            return offset;
        }

        /// <summary>
        /// Treats the bytes as ASCII Base64 and decodes the result as ASCII; any failure becomes an
        /// unknown-format error.
        /// </summary>
        protected string Base64Decode(byte[] contents)
        {
            var encoding = new ASCIIEncoding();

            try
            {
                var decoded = Convert.FromBase64String(encoding.GetString(contents));
                return encoding.GetString(decoded);
            }
            catch
            {
                throw new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
            }
        }

        /// <summary>
        /// Version parsing needs two to four numeric parts: "1.0" parses, but "1" or "a.b" become a
        /// FormatException.
        /// </summary>
        private Version GetVersion(byte[] data)
        {
            var verStr = GetString(data);
            try
            {
                return new Version(verStr);
            }
            catch
            {
                throw new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
            }
        }

        /// <summary>
        /// Reads the first four bytes in machine byte order; fewer than four bytes become a
        /// FormatException.
        /// </summary>
        private int GetInt32(byte[] data)
        {
            try
            {
                return BitConverter.ToInt32(data, 0);
            }
            catch
            {
                throw new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
            }
        }

        /// <summary>
        /// ASCIIEncoding replaces bytes above 127 with '?' rather than throwing.
        /// </summary>
        private string GetString(byte[] data)
        {
            var encoding = new ASCIIEncoding();
            try
            {
                return encoding.GetString(data);
            }
            catch
            {
                throw new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
            }
        }
    }
}
