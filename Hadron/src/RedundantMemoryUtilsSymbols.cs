// Written for this build: the missing half of 166's partial RedundantMemoryUtils (the symbolic-variable memory size).
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Redundancy;

namespace Hadron
{
    public static partial class RedundantMemoryUtils
    {
        /// <summary>
        /// The memory the redundancy object allocates for symbolic variables: the sizes of its redundant areas that are
        /// not the input/output areas (%IBn / %QBn starts).
        /// </summary>
        private static long GetRedundantMemorySymbolVarsSize(PELTELOR.ElreVia.Core.IProject project, IRedundancyObject redundancyObject)
        {
            var io = new Regex("^%[IQ]B[0-9]+$", RegexOptions.IgnoreCase);
            return redundancyObject.RedundantAreas.Where(a => a.Start == null || !io.IsMatch(a.Start)).Sum(a => a.Size);
        }
    }
}
