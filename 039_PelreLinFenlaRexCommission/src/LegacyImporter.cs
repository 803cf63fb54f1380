/*
 * Imports commission parameters for the device behind a data model. It resolves the device object,
 * lets FileImporter check the file's checksum and header against it, and treats every remaining
 * byte as ASCII Base64 text. That text is a JSON array of CommissionParameter, which is returned
 * as a list of ICommissionParameter. Every failure is thrown, so Import returns true whenever it
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.DeviceObject;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Commission
{
    public class LegacyImporter : FileImporter, ILegacyImporter
    {
        public LegacyImporter(string fileName) 
            : base(fileName)
        {
        }

        public bool Import(ICommissionDataModel dataModel, out IList<ICommissionParameter> parameters)
        {
            // Replaced by the list from TryLoadParameters; if loading fails, an exception is
            // thrown instead.
            parameters = new List<ICommissionParameter>();
            var devObj = GetDeviceObject(dataModel);
            Exception exception;
            int position;
            var contents = LoadAndValidatePrefix(devObj, out position);

            if (!TryLoadParameters(contents, ref position, out parameters, out exception))
            {
                throw exception;
            }

            return true;
        }

        protected bool TryLoadParameters(byte[] contents, ref int position, out IList<ICommissionParameter> parameters, out Exception exception)
        {
            parameters = null;
            exception = null;

            try
            {
                
                // Takes all remaining bytes: a 500-byte file whose payload starts at 120 reads 380
                // bytes. The explicit length stops Read from treating the first payload byte as a
                // length.
                var size = contents.Length - position;
                position = Read(contents, position, out var rawParameters, size);
                parameters = this.DeserializeObject(rawParameters);
                if(parameters == null)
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

        protected IList<ICommissionParameter> DeserializeObject(byte[] contents)
        {
            var str = Base64Decode(contents);

            try
            {
                // Any JSON error, including a literal null that makes ToList throw, becomes an
                // unknown-format error; an empty array gives an empty list.
                return JsonConvert.DeserializeObject<List<CommissionParameter>>(str).ToList<ICommissionParameter>();
            }
            catch
            {
                throw new FormatException(Resources.IMPORT_ERROR_UNKNOWN_FORMAT);
            }
        }
    }
}
