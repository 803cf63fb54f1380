/*
 * Loads the firmware catalog from a local file; the catalog is a JSON document whose "products"
 * array lists the products and their versions. A missing file, or JSON that cannot be
 * deserialized, returns null instead of throwing.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace PelreLin.FwPkg.Update
{
    internal class FirmwareDatabase
    {
        internal static FirmwareDatabase Create(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }
            using (var stream = File.Open(filePath, FileMode.Open))
            {
                using (var reader = new StreamReader(stream))
                {
                    try
                    {
                        // The using blocks close the file on every path, so the caller can delete
                        // it as soon as this returns.
                        return JsonConvert.DeserializeObject<FirmwareDatabase>(reader.ReadToEnd());
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }

        [JsonProperty("products")]
        public List<ProductInfo> Products { get; private set; }
    }
}
