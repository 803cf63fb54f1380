// Stand-in half of the host's visual editor plug-in (type Guard): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>Argument checks.</summary>
    internal static class Guard
    {
        public static void NotNull(object value, string stName)
        {
            if (value == null)
                throw new ArgumentNullException(stName);
        }
    }
}
