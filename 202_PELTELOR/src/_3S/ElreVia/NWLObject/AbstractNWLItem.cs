using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Abstract base class for all IEC network list items
	/// </summary>
	///	<remarks>
	/// <note><para>Ver. 3.3.0.0</para> Properties IModification.Added, Deleted, Changed, Accepted implemented. </note>
	///	<note><para>Ver. 3.3.0.2</para> Property ISafetyNWLItem.ItemIsSafe is implemented.</note>
	/// </remarks>
	public abstract class AbstractNWLItem : GenericObject2, INWLItem, IModification2, ISafetyNWLItem
	{
		#region attributes

		/// <summary>
		/// Identification in a VarConfig
		/// </summary>
		[DefaultSerialization("Id")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(-1L)]
		[DefaultDuplication(DuplicationMethod.Shallow)]
		protected long _id = -1;

		#endregion
		#region properties

		/// <summary>
		/// Identification in a VarConfig
		/// </summary>
		public long Id { get  { return _id; } set { _id = value; } }


		// Ver. 3.3.0.0

		#region Changed

		bool _bAdded;
		/// <summary>
		/// These four flags are plain fields with no serialization attributes, unlike _id, so they
		/// are not stored with the item.
		/// </summary>
		bool _bDeleted;
		bool _bChanged;
		bool _bAccepted;

		/// <summary>
		/// Information if this object was added in change mode
		/// </summary>
		public bool Added
		{
			get { return _bAdded; }
			set { _bAdded = value; }
		}
		/// <summary>
		/// Information if this object was deleted in change mode
		/// </summary>
		public bool Deleted
		{
			get { return _bDeleted; }
			set { _bDeleted = value; }
		}
		/// <summary>
		/// Information if this object Changed in change mode
		/// </summary>
		public bool Changed
		{
			get { return _bChanged; }
			set { _bChanged = value; }
		}
		/// <summary>
		/// Information if this object Accepted in change mode
		/// </summary>
		public bool Accepted
		{
			get { return _bAccepted; }
			set { _bAccepted = value; }
		}

		#endregion

		#region IESLxx

		/// <summary>
		/// Like the change-mode flags, these display flags have no storage attributes and start out
		/// false for every new instance.
		/// </summary>
		bool _bDeletedAfter;
		bool _bDeletedBefore;
		bool _bInserted;
		bool _bChangedContents;
		/// <summary>
		/// Information if object was deleted after (used for the graphical representation in the sequence editor)
		/// </summary>
		public bool DeletedAfter
		{
			get { return _bDeletedAfter; }
			set { _bDeletedAfter = value; }
		}
		/// <summary>
		/// Information if object was deleted before (used for the graphical representation in the sequence editor)
		/// </summary>
		public bool DeletedBefore
		{
			get { return _bDeletedBefore; }
			set { _bDeletedBefore = value; }
		}
		/// <summary>
		/// Information if object was inserted after (used for the graphical representation in the sequence editor)
		/// </summary>
		public bool Inserted
		{
			get { return _bInserted; }
			set { _bInserted = value; }
		}
		/// <summary>
		/// Information if object has changed contents (used for the graphical representation in the sequence editor)
		/// </summary>
		public bool ChangedContents
		{
			get { return _bChangedContents; }
			set { _bChangedContents = value; }
		}
		#endregion

		// Ver. 3.3.0.2
		
		/// <summary>
		/// Information whether item is explicitly marked as safe.
		/// </summary>
		public bool Safe { get; set; }

		#endregion
	}
}
