// Stand-in of the host (IDE core) type LocalizationEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectLocalization
{
    /// <summary>A request for the localizable texts of an object: which kinds of text are wanted.</summary>
    public class LocalizationEventArgs : EventArgs
    {
        public LocalizationEventArgs(LocalizationContent content)
        {
            Content = content;
        }

        public LocalizationContent Content { get; }
    }
}
