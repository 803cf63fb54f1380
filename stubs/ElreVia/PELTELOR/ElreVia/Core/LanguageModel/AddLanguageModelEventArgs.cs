// Stand-in of the host (IDE core) type AddLanguageModelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Language models may be added late in a compile. (Members are added as parts need them.)</summary>
    public class AddLanguageModelEventArgs : EventArgs
    {
        /// <summary>The application the language model was added for (Guid.Empty when none).</summary>
        public Guid ApplicationGuid { get; set; }
    }
}
