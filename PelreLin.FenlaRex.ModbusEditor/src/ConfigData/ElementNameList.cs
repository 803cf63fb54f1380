// Missing code of part 058, written for this build from its callers: the names of the elements of a master's remote
// device parameters (the remote device types its slaves may be, with their series, address sections and function codes).
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.ModbusEditor.ConfigData
{
    public class ElementNameList
    {
        // of a remote device type
        [JsonProperty("RemoteDev")] public string RemoteDev { get; set; }
        [JsonProperty("DevAmt")] public string DevAmt { get; set; }
        [JsonProperty("ProtocolType")] public string ProtocolType { get; set; }
        [JsonProperty("MaxCoilQtySet")] public string MaxCoilQtySet { get; set; }
        [JsonProperty("MaxRegQtySet")] public string MaxRegQtySet { get; set; }

        /// <summary>The part of the identifier that every series element of a remote device type has.</summary>
        [JsonProperty("SupportDev")] public string SupportDev { get; set; }

        // of a series
        [JsonProperty("SupportDevName")] public string SupportDevName { get; set; }
        [JsonProperty("DevAdrSectCnt")] public string DevAdrSectCnt { get; set; }
        [JsonProperty("DevSectAdr")] public string DevSectAdr { get; set; }
        [JsonProperty("DevBegIndex")] public string DevBegIndex { get; set; }
        [JsonProperty("DevMaxAmt")] public string DevMaxAmt { get; set; }
        [JsonProperty("Func")] public string Func { get; set; }
        [JsonProperty("DevMappingUnit")] public string DevMappingUnit { get; set; }
        [JsonProperty("InputDev")] public string InputDev { get; set; }
    }
}
