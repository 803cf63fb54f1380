/*
 * Carries one report to the dialog, a percentage and a status text; equality compares only per and
 * ignores status.
 */
using System;

namespace PelreLin.FenlaRex.AXDeviceConfig.DIAProgressDialog
{
    public struct Progress : IEquatable<Progress>
    {
        public int per { get; set; }
        public string status { get; set; }

        public bool Equals(Progress other)
        {
            return per == other.per;
        }
    }
}
