// Stand-in of the host (IDE core) type ITaskConfigUtilities3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
    /// <summary>Edits the task configuration of an application: adds a task calling a POU, removes a POU call.</summary>
    public interface ITaskConfigUtilities3
    {
        /// <summary>Works on the task configuration of the application above the object.</summary>
        void Initialize(int nProjectHandle, Guid objectGuid);

        /// <summary>Works on the task configuration of the application (the parent object given).</summary>
        void Initialize2(int nProjectHandle, Guid parentGuid);

        void AddTask(string stPouCall, string stTaskName, string stEventName, int nPriority, bool bInterval, bool bCreateIfMissing);

        void RemovePou(string stPouCall, bool bRemoveEmptyTask);
    }
}
