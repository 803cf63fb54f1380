// Stand-in of the host (IDE core) type LoadLibrariesEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Names the project whose libraries are loaded.</summary>
    public class LoadLibrariesEventArgs : EventArgs
    {
        public LoadLibrariesEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }
        
        public int ProjectHandle { get; }
    }
}
