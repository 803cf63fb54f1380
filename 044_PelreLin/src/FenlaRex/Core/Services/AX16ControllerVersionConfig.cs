/*
 * Loads a JSON resource embedded in the executing assembly and deserializes it into one shared
 * ControllerDDFVersionMatcher, which Instance returns. The resource is read and parsed on first
 * access only, and every later access reuses the cached object.
 */
using Newtonsoft.Json;
using System.IO;
using System.Reflection;

namespace PelreLin.FenlaRex.Core.Services
{
    internal class AX16ControllerVersionConfig
    {
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.Core.Services.AX16ControllerVersionConfig.json";
        private static ControllerDDFVersionMatcher _instance;

        protected AX16ControllerVersionConfig() { }

        public static ControllerDDFVersionMatcher Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The resource name must match the manifest name of the embedded JSON exactly,
                    // namespace prefix included.
                    using (var sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
                    {
                        string cfg = sr.ReadToEnd();
                        _instance = JsonConvert.DeserializeObject<ControllerDDFVersionMatcher>(cfg);
                    }
                }
                return _instance;
            }
        }
    }
}
