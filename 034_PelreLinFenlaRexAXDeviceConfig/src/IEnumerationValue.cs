/*
 * Enumeration items as a map from integer key to string.
 */
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IEnumerationValue
    {
        IDictionary<int, string> Items { get; }
    }
}
