// Missing code of part 261 (not shipped with it), written for this build: a device of a network scan, expected or found.
using System;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    public class ScanItem
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>The address as the gateway writes it (without leading zeros).</summary>
        public string Address { get; set; } = string.Empty;

        /// <summary>
        /// Whether the found device is the one this (expected) item describes: each field given here must be the found one's
        /// (the name in any case); an empty field matches any.
        /// </summary>
        internal bool Matches(ScanItem found)
        {
            if (!string.IsNullOrEmpty(Name) && !string.Equals(Name, found.Name, StringComparison.OrdinalIgnoreCase))
                return false;
            if (!string.IsNullOrEmpty(Address) && !string.Equals(Address, found.Address, StringComparison.Ordinal))
                return false;
            return true;
        }
    }
}
