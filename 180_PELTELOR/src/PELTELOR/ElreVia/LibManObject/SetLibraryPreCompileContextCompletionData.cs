/*
 * Carries a project and a queue of object GUIDs still pending. SetPendingObjectGuids replaces the
 * queue with the given items, and null clears it. Callers should check HasNextPendingObjectGuid
 * before GetNextPendingObjectGuid, which dequeues directly and assumes a queue exists.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	internal class SetLibraryPreCompileContextCompletionData
	{
		private IProject _project;
		private LQueue<Guid> _pendingObjectGuids;

		internal SetLibraryPreCompileContextCompletionData(IProject project)
		{
			_project = project;
		}

		internal IProject Project
		{
			get { return _project; }
		}

		internal void SetPendingObjectGuids(IEnumerable<Guid> pendingObjectGuids)
		{
			if (pendingObjectGuids != null)
				_pendingObjectGuids = new LQueue<Guid>(pendingObjectGuids);
			else
				_pendingObjectGuids = null;
		}

		internal bool HasNextPendingObjectGuid
		{
			get { return _pendingObjectGuids != null && _pendingObjectGuids.Count > 0; }
		}

		internal Guid GetNextPendingObjectGuid()
		{
			return _pendingObjectGuids.Dequeue();
		}
	}
}
