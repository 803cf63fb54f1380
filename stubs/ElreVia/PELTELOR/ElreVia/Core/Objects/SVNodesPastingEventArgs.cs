// Stand-in of the host (IDE core) type SVNodesPastingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Objects
{
    public class SVNodesPastingEventArgs : EventArgs
    {
        public SVNodesPastingEventArgs(IList<object> objectsToPaste)
        {
            ObjectsToPaste = objectsToPaste;
        }

        public SVNodesPastingEventArgs(int nProjectHandle, IList<object> objectsToPaste)
            : this(objectsToPaste)
        {
            ProjectHandle = nProjectHandle;
        }

        /// <summary>What is about to be pasted (the pasted objects, IPastedObject among them); a handler may take objects out.</summary>
        public IList<object> ObjectsToPaste { get; }

        /// <summary>The project the objects are pasted into.</summary>
        public int ProjectHandle { get; }

        /// <summary>The node the user pasted on (the objects go below it or beside it); Guid.Empty when not given.</summary>
        public Guid SelectedNodeGuid { get; set; }
    }
}
