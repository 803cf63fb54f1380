/*
 * Read-only record of a library name and a reason text, tied to a project handle, object GUID and
 * item id.
 */
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// It describes a library and why it cannot be used.
	/// </summary>
	internal class UnavailableLibrary
	{
		private string _stLibrary;
		private string _stReason;
		private int _nProjectHandle;
		private Guid _objectGuid;
		private long _nItemId;

		public UnavailableLibrary(string stLibrary, string stReason, int nProjectHandle, Guid objectGuid, long nItemId)
		{
			_stLibrary = stLibrary;
			_stReason = stReason;
			_nProjectHandle = nProjectHandle;
			_objectGuid = objectGuid;
			_nItemId = nItemId;
		}

		public string Library
		{
			get { return _stLibrary; }
		}

		public string Reason
		{
			get { return _stReason; }
		}

		public int ProjectHandle
		{
			get { return _nProjectHandle; }
		}

		public Guid ObjectGuid
		{
			get { return _objectGuid; }
		}

		public long ItemId
		{
			get { return _nItemId; }
		}

		/// <summary>
		/// Name and reason are ignored, so two entries for the same handle, GUID and item id are
		/// equal even with different reasons, and a hash set keeps only one of them.
		/// </summary>
		public override bool Equals(object obj)
		{
			UnavailableLibrary ul = obj as UnavailableLibrary;
			if (ul == null)
				return false;
			return _nProjectHandle == ul.ProjectHandle && _objectGuid == ul.ObjectGuid && _nItemId == ul.ItemId;
		}

		public override int GetHashCode()
		{
			// Uses only the three fields compared in Equals, so equal objects always share a hash.
			return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode() ^ _nItemId.GetHashCode();
		}
	}
}
