// Written for this build: part of 004's own code that was not shipped (lookups in module declarations).
using System;
using System.Linq;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>Finds sections and definitions of a module declaration by name (ignoring case).</summary>
    internal static class MDH
    {
        /// <summary>The first top section of the name (e.g. "mse.Sequence"); null when none.</summary>
        public static ISec GetSec(IMDecl mdcl, string stName)
        {
            return mdcl == null ? null : mdcl.Sections.FirstOrDefault(s => string.Equals(s.SecSyn.Name, stName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The first definition of the name in the section; null when none.</summary>
        public static IDef GetDef(ISec sec, string stName)
        {
            return sec == null ? null : sec.Entries.OfType<IDef>().FirstOrDefault(d => string.Equals(d.DefSyn.Name, stName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
