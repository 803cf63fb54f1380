// Stand-in of the host (IDE core) type ComponentProgressEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>The installation went on to the next component.</summary>
    public class ComponentProgressEventArgs : EventArgs
    {
        public ComponentProgressEventArgs(int totalComponents, int finishedComponents, string currentComponent)
        {
            TotalComponents = totalComponents;
            FinishedComponents = finishedComponents;
            CurrentComponent = currentComponent;
        }

        public int TotalComponents { get; }

        public int FinishedComponents { get; }

        public string CurrentComponent { get; }
    }
}
