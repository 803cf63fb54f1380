using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{

    /// <summary>
    /// Device Match Info, including Subcategory Name, Editor Guid, Page Guid List and Params
    /// </summary>
    public interface IDeviceMatchInfo
    {
        /// <summary>
        /// Subcategory the device matched.
        /// </summary>
        string Subcategory { get; }

        Guid EditorGuid { get; }

        /// <summary>
        /// Editor pages to show for the matched device.
        /// </summary>
        List<Guid> PageGuidList { get; }

        Dictionary<string, string> Params { get; }
    }
}
