// Stand-in of the host (IDE core) type IProjectStructure4: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Newer face of the project structure: the end of its transactions.</summary>
    public interface IProjectStructure4 : IProjectStructure
    {
        event PSChangedEventHandler TransactionCompleted;

        event EventHandler<PSAbortEventArgs> TransactionAborted;
    }
}
