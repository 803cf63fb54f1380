/*
 * Writes a data model's parameter list to a file with the same layout as ECATLCFileExporter: a
 * byte giving the MD5 length, the MD5 of the buffer, then the buffer holding a device prefix and
 * the payload. The payload is the JSON of the parameters, with non-ASCII characters escaped, then
 * ASCII-encoded, Base64-encoded and ASCII-encoded again.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Commission.LCWizard.Interfaces;

namespace PelreLin.FenlaRex.Commission
{
    internal class LegacyFileExporter : BaseFileExporter, ILegacyExporter
    {
        internal LegacyFileExporter(string fileName) : base(fileName)
        {
        }
        public bool Export(ICommissionDataModel dataModel)
        {
            using (System.IO.FileStream fileStream = new System.IO.FileStream(_fileName, FileMode.Create, System.IO.FileAccess.ReadWrite))
            {
                // Non-ASCII characters are escaped in the JSON (\uXXXX), so the ASCII encoding
                // before the Base64 step keeps them and the importer reads them back unchanged.
                var asciiEncoding = new System.Text.ASCIIEncoding();

                string parameterJSON = JsonConvert.SerializeObject(dataModel.ParameterList, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
                string text64 = Convert.ToBase64String(asciiEncoding.GetBytes(parameterJSON));
                byte[] raw_data = asciiEncoding.GetBytes(text64);
                // The device comes from the object manager through the stub's project handle and
                // object GUID, and a missing or non-device object throws
                // InValidDeviceObjectException.
                IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(dataModel.MetaObjectStub.ProjectHandle, dataModel.MetaObjectStub.ObjectGuid).Object as IDeviceObject;

                if (deviceObject == null)
                {
                    throw new InValidDeviceObjectException();
                }

                byte[] bytes;
                int count;
                bytes = WritePrefix(deviceObject, raw_data.Length, asciiEncoding, out count);
                Write(bytes, raw_data, count);

                // The hash is taken after Write fills the buffer, so it covers both the prefix and
                // the payload.
                byte[] Hash = null;
                using (MD5 Md5 = MD5.Create())
                {
                    Hash = Md5.ComputeHash(bytes);
                }

                fileStream.Seek(0, SeekOrigin.Begin);
                int totalMd5Length = Hash.Count();
                fileStream.WriteByte((byte)totalMd5Length);
                fileStream.Write(Hash, 0, totalMd5Length);
                fileStream.Write(bytes, 0, bytes.Count());
            }
            // Failures surface as exceptions, so a completed export always returns true.
            return true;
        }
    }
}
