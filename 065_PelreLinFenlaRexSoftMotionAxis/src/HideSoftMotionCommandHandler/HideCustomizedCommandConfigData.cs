/*
 * Loads a `DeviceSupportFilter` once from a JSON file embedded in this assembly, then hands out
 * the same object on every later read.
 */
using Newtonsoft.Json;
using System.IO;
using System.Reflection;

namespace PelreLin.FenlaRex.SoftMotionAxis.HideSoftMotionCommandHandler
{
    internal class HideCustomizedCommandConfigData
    {
        /// <summary>
        /// This must match the embedded resource's manifest name exactly, or no stream is found.
        /// </summary>
        private const string CONFIG_DATA_RESOURCE_NAME = "PelreLin.FenlaRex.SoftMotionAxis.HideSoftMotionCommandHandler.HideCustomizedCommandConfigData.json";

        private static DeviceSupportFilter instance = null;

        public static DeviceSupportFilter Instance
        {
            get
            {
                // The first read deserializes the resource; later reads return the cached object
                // without touching the resource again.
                if (instance == null)
                {

                    using (StreamReader r = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(CONFIG_DATA_RESOURCE_NAME)))
                    {
                        instance = JsonConvert.DeserializeObject<DeviceSupportFilter>(r.ReadToEnd());
                    }
                }
                return instance;
            }
        }
    }
}
