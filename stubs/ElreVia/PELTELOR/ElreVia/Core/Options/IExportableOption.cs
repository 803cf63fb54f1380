// Stand-in of the host (IDE core) type IExportableOption: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>
    /// An option a plug-in offers for export with the project's (or the user's) options: the key below the root that holds
    /// its values.
    /// </summary>
    public interface IExportableOption
    {
        /// <summary>The name the export lists the option under.</summary>
        string Name { get; }

        /// <summary>The names of the sub keys, from the root down to the option's key.</summary>
        IEnumerable<string> Path { get; }

        /// <summary>The root the key is below.</summary>
        OptionRoot Root { get; }
    }
}
