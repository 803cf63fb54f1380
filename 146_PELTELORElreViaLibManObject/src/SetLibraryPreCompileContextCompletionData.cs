/*
 * Pairs a project with an optional queue of object GUIDs that is drained one at a time.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Utilities;

  internal class SetLibraryPreCompileContextCompletionData
  {
    private LQueue<Guid> _pendingObjectGuids;


    internal SetLibraryPreCompileContextCompletionData(IProject project)
    {
      this.Project = project;
    }

    internal IProject Project { get; }

    internal void SetPendingObjectGuids(IEnumerable<Guid> pendingObjectGuids)
    {
      if (pendingObjectGuids != null)
      {
        this._pendingObjectGuids = new LQueue<Guid>(pendingObjectGuids);
      }
      else
      {
        // Null clears the queue, so HasNextPendingObjectGuid then reports false.
        this._pendingObjectGuids = null;
      }
    }

    internal bool HasNextPendingObjectGuid { get { return this._pendingObjectGuids != null && this._pendingObjectGuids.Count > 0; } }

    /// <summary>
    /// Check HasNextPendingObjectGuid first; with no queue set the field is null and this call
    /// throws.
    /// </summary>
    internal Guid GetNextPendingObjectGuid()
    {
      return this._pendingObjectGuids.Dequeue();
    }
  }
}
