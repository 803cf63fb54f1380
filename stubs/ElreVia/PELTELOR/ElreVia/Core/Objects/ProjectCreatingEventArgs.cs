// Stand-in of the host (IDE core) type ProjectCreatingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A new project is about to be created at the path.</summary>
    public class ProjectCreatingEventArgs : EventArgs
    {
        public ProjectCreatingEventArgs(string stPath)
        {
            Path = stPath;
        }

        public string Path { get; }
    }
}
