/*
 * Reads a JSON file with an "extensions" array, each entry a type name plus its list of versions,
 * into an in-memory ExtensionDatabase.
 */
namespace PelreLin.FwPkg.Update
{
    using System.Collections.Generic;
    using System.IO;
    using Newtonsoft.Json;

    internal class ExtensionDatabase
    {
        /// <summary>
        /// Returns null both when the file does not exist and when its content cannot be
        /// deserialized, so callers must check for null. Exceptions raised while opening the file
        /// are not caught here.
        /// </summary>
        internal static ExtensionDatabase Create(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return null;
            }

            using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new StreamReader(fs))
                {
                    try
                    {
                        return JsonConvert.DeserializeObject<ExtensionDatabase>(reader.ReadToEnd());
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }

        [JsonProperty("extensions")]
        public List<ExtensionType> Extensions { get; private set; }
    }

    internal class ExtensionType
    {
        [JsonProperty("type")]
        public string Type { get; private set; }

        [JsonProperty("versions")]
        public List<ExtensionVerionInfo> Versions { get; private set; }
    }

    internal class ExtensionVerionInfo : VersionInfo
    {
    }
}
