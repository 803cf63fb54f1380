// Stand-in of the host (IDE core) type SetLibraryPreCompileContextCompletionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A queued library's precompile context has been set: the data the caller queued it with.</summary>
    public class SetLibraryPreCompileContextCompletionEventArgs : EventArgs
    {
        public SetLibraryPreCompileContextCompletionEventArgs(string stLibraryId, object callerData)
        {
            LibraryId = stLibraryId;
            CallerData = callerData;
        }

        public string LibraryId { get; }

        public object CallerData { get; }
    }
}
