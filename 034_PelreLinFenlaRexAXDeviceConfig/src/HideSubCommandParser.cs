/*
 * Reads the whole stream as UTF-8 and deserializes HideSubCommandConfigData; the reader disposes
 * the stream, and any failure, including a null stream or invalid JSON, returns null.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Itf.HideSubCommandHandler;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class HideSubCommandParser : IHideSubCommandParser
    {
        public IHideSubCommandConfigData Parse(Stream stream)
        {
            try
            {
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    return JsonConvert.DeserializeObject<HideSubCommandConfigData>(reader.ReadToEnd());
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
