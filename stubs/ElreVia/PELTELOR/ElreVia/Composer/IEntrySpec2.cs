// Stand-in of the host's application composer (an IDE core plug-in) type IEntrySpec2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The specification of a definition that an extension writes itself (002's DefSpecDecl): its type, whether it must be written, its modifiers.</summary>
    public interface IEntrySpec2 : IDefSpec
    {
        /// <summary>The type that reads the definition's value.</summary>
        IDefType Type { get; }

        /// <summary>Whether the definition must be written in its section.</summary>
        bool IsMandatory { get; }

        IList<string> AllowedModifiers { get; }
    }
}
