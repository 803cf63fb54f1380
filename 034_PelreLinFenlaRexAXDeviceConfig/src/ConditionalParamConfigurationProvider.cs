/*
 * Loads the conditional parameter configuration by deserializing JSON into a
 * ConditionalParameterConfiguration. The JSON comes from an embedded assembly resource, or from a
 * file when a path is given. The result is cached on the provider instance, so later calls return
 * the same object.
 */
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    [TypeGuid("{5F7CA76D-C7C1-4740-B0EC-B838FD653390}")]
    internal class ConditionalParamConfigurationProvider
        : IConditionalParamConfigurationProvider
    {
        private const string CONFIG_DATA_JSON = "PelreLin.FenlaRex.AXDeviceConfig.ParameterEditorCustomization.ParameterConfiguration.json";

        private ConditionalParameterConfiguration _instance = null;

        public IConditionalParamConfiguration Create(string path = null)
        {
            // Once the instance exists, the path argument is ignored, so a different path on a
            // later call still returns the first configuration.
            if (_instance == null)
            {
                if (path == null)
                {
                    // GetManifestResourceStream needs the resource name to match CONFIG_DATA_JSON
                    // exactly, because it returns no stream for an unknown name.
                    using (StreamReader sr = new StreamReader(
                    Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_JSON), Encoding.UTF8))
                    {
                        _instance = JsonConvert.DeserializeObject<ConditionalParameterConfiguration>(sr.ReadToEnd());
                    }
                }
                else
                {
                    using (StreamReader sr = new StreamReader(path, Encoding.UTF8))
                    {
                        _instance = JsonConvert.DeserializeObject<ConditionalParameterConfiguration>(sr.ReadToEnd());
                    }
                }
            }
            return _instance;

        }

    }
}
