// Stand-in of the host (IDE core) type ScanInformationTargets: a plain replacement so the parts compile and run; not the real host.
using System.Reflection;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The target of a scanned device as the parts read it, as extension members (the interface has implementers without them).</summary>
    public static class ScanInformationTargets
    {
        static object Get(IScanInformation info, string name)
        {
            return info?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance)?.GetValue(info);
        }

        /// <summary>Sets the value where the scan information has a settable property of that name (else it keeps none).</summary>
        static void Set(IScanInformation info, string name, string value)
        {
            PropertyInfo property = info?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
                property.SetValue(info, value);
        }

        extension(IScanInformation info)
        {
            /// <summary>The target id (hex digits) the device reports; empty when not known.</summary>
            public string TargetID
            {
                get { return Get(info, "TargetID") as string ?? string.Empty; }
                set { Set(info, "TargetID", value); }
            }

            /// <summary>The target type the device reports; empty when not known.</summary>
            public string TargetType
            {
                get { return Get(info, "TargetType")?.ToString() ?? string.Empty; }
                set { Set(info, "TargetType", value); }
            }

            /// <summary>The target version the device reports; empty when not known.</summary>
            public string TargetVersion
            {
                get { return Get(info, "TargetVersion")?.ToString() ?? string.Empty; }
                set { Set(info, "TargetVersion", value); }
            }

            /// <summary>The vendor of the target the device reports; empty when not known.</summary>
            public string TargetVendor
            {
                get { return Get(info, "TargetVendor") as string ?? string.Empty; }
                set { Set(info, "TargetVendor", value); }
            }

            /// <summary>The target name the device reports; empty when not known.</summary>
            public string TargetName
            {
                get { return Get(info, "TargetName") as string ?? string.Empty; }
                set { Set(info, "TargetName", value); }
            }

            /// <summary>The IP address and port the device was found at; empty when not known.</summary>
            public string IPAddressAndPort
            {
                get { return Get(info, "IPAddressAndPort") as string ?? string.Empty; }
                set { Set(info, "IPAddressAndPort", value); }
            }
        }
    }
}
