// Stand-in of the host (IDE core) type FilterMessageOutputEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A compile message about to be put out; a handler sets <see cref="Ignore"/> to hide it.</summary>
    public class FilterMessageOutputEventArgs : EventArgs
    {
        public FilterMessageOutputEventArgs(Messages.IMessage message)
        {
            Message = message;
        }

        public Messages.IMessage Message { get; }

        public bool Ignore { get; set; }
    }
}
