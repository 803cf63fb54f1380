// Stand-in of the host (IDE core) type SVNodesCopyingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Structured-view nodes are about to be copied; a handler may take objects out of the list.</summary>
    public class SVNodesCopyingEventArgs : EventArgs
    {
        public SVNodesCopyingEventArgs(int nProjectHandle, IList<Guid> objectsToCopy)
        {
            ProjectHandle = nProjectHandle;
            ObjectsToCopy = objectsToCopy;
        }

        public int ProjectHandle { get; private set; }

        public IList<Guid> ObjectsToCopy { get; private set; }
    }
}
