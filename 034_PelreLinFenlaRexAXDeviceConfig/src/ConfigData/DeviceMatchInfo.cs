/*
 * A plain property bag holding a subcategory, an editor GUID, a list of page GUIDs and string
 * parameters, with no logic of its own.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigData
{
    internal class DeviceMatchInfo : IDeviceMatchInfo
    {
        public string Subcategory { get; set; }
        public Guid EditorGuid { get; set; }
        public List<Guid> PageGuidList { get; set; }
        public Dictionary<string, string> Params { get; set; }
    }
}
