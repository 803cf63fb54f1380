/*
 * Builds configuration objects. The parameterless overload returns the shared device
 * configuration, which is loaded once. The stream overloads read the whole stream as text and
 * parse it as JSON into editor or device configuration data.
 */
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    [TypeGuid("{7E18AF27-19AC-4B32-BFFF-B926ACE4F6B7}")]
    public class ConfigDataFactory : IConfigDataFactory
    {
        public IConfigData CreateDeviceConfigData()
        {
            return DeviceConfigData.Instance();
        }

        public IEditorConfigData CreateEditorConfigData(Stream stream)
        {
            // Disposing the reader also disposes the caller's stream, so that stream cannot be
            // read again after this call.
            using (StreamReader sr = new StreamReader(stream))
            {
                return EditorConfigData.FromJson(sr.ReadToEnd());
            }
        }

        public IConfigData CreateDeviceConfigData(Stream stream)
        {
            using (StreamReader sr = new StreamReader(stream))
            {
                return DeviceConfigDataBase.FromJson(sr.ReadToEnd());
            }
        }
    }
}
