// Stand-in of the host (IDE core) type DeviceIdentification: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A device identification (type, id, version); equal when all three are.</summary>
    internal class DeviceIdentification : IDeviceIdentification
    {
        public DeviceIdentification(int nType, string stId, string stVersion)
        {
            Type = nType;
            Id = stId ?? string.Empty;
            Version = stVersion ?? string.Empty;
        }

        public int Type { get; }

        public string Id { get; }

        public string Version { get; }

        public override bool Equals(object obj)
        {
            var other = obj as IDeviceIdentification;
            return other != null && !(other is IModuleIdentification) && other.Type == Type
                && string.Equals(other.Id, Id, StringComparison.Ordinal) && string.Equals(other.Version, Version, StringComparison.Ordinal);
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ Id.GetHashCode() ^ Version.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{0} {1} {2}", Type, Id, Version);
        }
    }
}
