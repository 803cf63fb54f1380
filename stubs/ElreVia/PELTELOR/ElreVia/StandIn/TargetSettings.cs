// Stand-in of the host (IDE core) type TargetSettings: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The target settings of one device description: values by setting path.</summary>
    public class TargetSettings : ITargetSettings
    {
        readonly Dictionary<string, string> _values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void SetValue(string stPath, string stValue)
        {
            _values[stPath] = stValue;
        }

        public bool TryGetValue(string stPath, out string stValue)
        {
            return _values.TryGetValue(stPath, out stValue);
        }
    }
}
