/*
 * Reads the string-override configuration from a JSON resource embedded in this assembly and
 * caches the parsed ResourceConfig in a static field, so later reads return the cached object; a
 * null parse result leaves the field empty and the resource is read again next time.
 */
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch
{
    public class ModifiedStrings
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.HarmonyExtension.ResourcesPatch.ModifiedStrings.json";
        private static ResourceConfig _instance = null;
        
        protected ModifiedStrings() { }

        public static ResourceConfig Instance
        {
            get
            {
                if (_instance == null)
                {
                    // If no resource has this exact name the stream is null and the StreamReader
                    // constructor throws.
                    using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
                    {
                        _instance = JsonConvert.DeserializeObject<ResourceConfig>(sr.ReadToEnd());
                    }
                }
                return _instance;
            }
        }
    }
}
