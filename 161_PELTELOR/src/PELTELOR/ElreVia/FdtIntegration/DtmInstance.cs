/*
 * Holds the lock state of one device object, identified by its object GUID, as five independent
 * flags, each naming one reason it is held. The controller keeps one such record per locked object
 * and drops it once every flag is false.
 */
#region Using directives

using System;

#endregion

namespace PELTELOR.ElreVia.FdtIntegration
{
	internal class DtmInstance
	{
		internal DtmInstance(System.Guid objectGuid, bool bSetOnlineByUser, bool bEditorOpenedByUser, bool bLockedByTreeInteraction, bool bLockedByCommand, bool bLockedImplicitly)
		{
			_guid = objectGuid;
			_bEditorOpenedByUser = bEditorOpenedByUser;
			_bOnlineByUser = bSetOnlineByUser;
			_bLockedByTreeInteraction = bLockedByTreeInteraction;
			_bLockedByCommand = bLockedByCommand;
			_bLockedImplicitly = bLockedImplicitly;
		}

		internal Guid ObjectGuid
		{
			get
			{
				return _guid;
			}
			set
			{
				_guid = value;
			}
		}

		internal bool IsLockedImplicitly
		{
			get
			{
				return _bLockedImplicitly;
			}
			set
			{
				_bLockedImplicitly = value;
			}
		}

		internal bool IsLockedByCommand
		{
			get
			{
				return _bLockedByCommand;
			}
			set
			{
				_bLockedByCommand = value;
			}
		}

		internal bool IsOnlineByUser
		{
			get
			{
				return _bOnlineByUser;
			}
			set
			{
				_bOnlineByUser = value;
			}
		}

		internal bool IsEditorOpenedByUser
		{
			get
			{
				return _bEditorOpenedByUser;
			}
			set
			{
				_bEditorOpenedByUser = value;
			}
		}

		/// <summary>
		/// Reads and writes _bLockedByTreeInteraction: the property and the field have different
		/// names but refer to the same flag.
		/// </summary>
		internal bool IsOpenedByTreeInteraction
		{
			get
			{
				return _bLockedByTreeInteraction;
			}
			set
			{
				_bLockedByTreeInteraction = value;
			}
		}

		#region Members
		private bool _bOnlineByUser;
		private bool _bEditorOpenedByUser;
		private bool _bLockedByTreeInteraction;
		private bool _bLockedByCommand;
		private bool _bLockedImplicitly;
		/// <summary>
		/// Starts as Guid.Empty, but the only constructor always overwrites it.
		/// </summary>
		private System.Guid _guid = System.Guid.Empty;
		#endregion Members
	}
}
