// Stand-in of the host (IDE core) type SetLibraryPreCompileContextCompletionPostProcessEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The work after a queued library's precompile context was set: the handler does a share of it per call and
    /// calls <see cref="PostProcessDone"/> when it is finished; <see cref="Handled"/> tells that it took part.
    /// </summary>
    public class SetLibraryPreCompileContextCompletionPostProcessEventArgs : EventArgs
    {
        public SetLibraryPreCompileContextCompletionPostProcessEventArgs(object callerData, bool bLast, bool bExitImmediately)
        {
            CallerData = callerData;
            Last = bLast;
            _bExitImmediately = bExitImmediately;
        }

        readonly bool _bExitImmediately;

        public object CallerData { get; }

        /// <summary>Whether this is the last library of the queue.</summary>
        public bool Last { get; }

        /// <summary>Whether the handler must stop at once (the program is closing).</summary>
        public bool ExitImmediately()
        {
            return _bExitImmediately;
        }

        /// <summary>The handler has finished its work for this library.</summary>
        public void PostProcessDone()
        {
            IsDone = true;
        }

        /// <summary>The handler took part in the post-processing.</summary>
        public void Handled()
        {
            IsHandled = true;
        }

        public bool IsDone { get; private set; }

        public bool IsHandled { get; private set; }
    }
}
