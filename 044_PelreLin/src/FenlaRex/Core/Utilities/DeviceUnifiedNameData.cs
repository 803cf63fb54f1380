/*
 * Provides one shared lookup table, built at type initialisation, mapping a single key string to a
 * name.
 */
using System.Collections.Generic;
namespace PelreLin.FenlaRex.Core.Utilities
{
    internal static class DeviceUnifiedNameData
    {
        public readonly static Dictionary<string, string> WhiteList = new Dictionary<string, string>
        {
            { "15_181016", "CANbus" }
        };
    }
}
