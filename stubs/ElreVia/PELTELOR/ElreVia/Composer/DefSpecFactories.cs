// Stand-in of the host (IDE core) type DefSpecFactories: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Members of the specification factory as 004 calls them (with a help topic, and a SectionChecker for the check).
    /// They are extension members: other parts pass method groups to the factory's own members, which another overload
    /// would make ambiguous.
    /// </summary>
    public static class DefSpecFactories
    {
        /// <summary>A section: whether it must be written, its modifiers, whether it takes a target (and then may be written more than once), its help topic (not shown by the stand-in), its entries and check.</summary>
        public static ISecSpec CreateSecSpec(this IDefSpecFactory2 factory, string stName, bool bRequired, IList<string> allowedModifiers, bool bHasTarget, string stHelpUrl, IEnumerable<IEntrySpec> entries, SectionChecker check)
        {
            return factory.CreateSecSpec(stName, bRequired, allowedModifiers, bHasTarget, stHelpUrl, entries,
                check == null ? (SecCheck)null : (args, mdcl, mdclFull, sec, secFull) => check(args, mdcl, mdclFull, sec, secFull));
        }

        /// <summary>A definition of the type, with a help topic (not shown by the stand-in).</summary>
        public static IDefSpec CreateDefSpec(this IDefSpecFactory factory, string stName, bool bRequired, IList<string> allowedModifiers, IDefType type, string stHelpUrl)
        {
            return factory.CreateDefSpec(stName, bRequired, allowedModifiers, type);
        }

        /// <summary>A definition naming a variable of the module's function block, with a help topic (not shown by the stand-in).</summary>
        public static IDefSpec CreateDefSpecFBVar(this IDefSpecFactory factory, string stName, bool bRequired, IList<string> allowedModifiers, string stHelpUrl)
        {
            return factory.CreateDefSpecFBVar(stName, bRequired, allowedModifiers);
        }
    }
}
