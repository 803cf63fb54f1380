// Stand-in of the host's application composer (an IDE core plug-in) type IGenerator: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// A generator of the composer: in a generation run, <see cref="Check"/> is called for every generator
    /// first; only when all pass, <see cref="Do"/> writes the generator's objects into the project.
    /// </summary>
    public interface IGenerator
    {
        /// <summary>Checks the toplevel module instances; false (with messages logged) stops the run.</summary>
        bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData);

        /// <summary>
        /// Generates. <paramref name="storedData"/> is what the generator stored in the last run (null at first);
        /// the composer keeps what it sets. <paramref name="cleanup"/> removes what was generated (run before the next run).
        /// </summary>
        bool Do(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup);
    }
}
