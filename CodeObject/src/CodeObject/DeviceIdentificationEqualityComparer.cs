// Missing vendor code (CodeObject), written for this build from its callers (213's parameter update); not the vendor's own library.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace CodeObject
{
    /// <summary>Device identifications are equal when type, id and version are (id and version compared as written).</summary>
    public class DeviceIdentificationEqualityComparer : IEqualityComparer<IDeviceIdentification>
    {
        public bool Equals(IDeviceIdentification x, IDeviceIdentification y)
        {
            if (ReferenceEquals(x, y))
                return true;
            if (x == null || y == null)
                return false;
            return x.Type == y.Type && string.Equals(x.Id, y.Id, StringComparison.Ordinal) && string.Equals(x.Version, y.Version, StringComparison.Ordinal);
        }

        public int GetHashCode(IDeviceIdentification obj)
        {
            if (obj == null)
                return 0;
            return (obj.Type * 397) ^ (obj.Id?.GetHashCode() ?? 0) ^ (obj.Version?.GetHashCode() ?? 0);
        }
    }
}
