// Stand-in of the host (IDE core) type VersionRemappers: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>
    /// Remappers of stored plug-in versions (a program corrects a version it wrote wrongly). A remapper returns the
    /// version to use instead, or null when it does not remap the version.
    /// </summary>
    public static class VersionRemappers
    {
        static readonly List<Func<Version, Version>> s_remappers = new List<Func<Version, Version>>();

        public static void AddVersionRempapper(Func<Version, Version> remapper)
        {
            if (remapper == null)
                throw new ArgumentNullException(nameof(remapper));
            lock (s_remappers)
                s_remappers.Add(remapper);
        }

        /// <summary>The version after the first remapper that remaps it; the version itself when none does.</summary>
        public static Version Remap(Version version)
        {
            lock (s_remappers)
            {
                foreach (Func<Version, Version> remapper in s_remappers)
                {
                    Version remapped = remapper(version);
                    if (remapped != null)
                        return remapped;
                }
            }
            return version;
        }
    }
}
