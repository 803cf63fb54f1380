// Stand-in of the host (IDE core) type ILMGlobVarlist: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A global variable list built for the language model.</summary>
    public interface ILMGlobVarlist
    {
        ISequenceStatement Interface { get; set; }

        /// <summary>The object the list belongs to.</summary>
        Guid ObjectGuid { get; set; }

        bool InhibitOnlineChange { get; set; }
    }
}
