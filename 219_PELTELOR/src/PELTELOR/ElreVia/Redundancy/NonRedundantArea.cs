/*
 * Describes an area left out of redundancy by its id, object guid, name, object type and a flag
 * for whether it came from a device description, all persisted and deep-copied by the
 * attribute-driven storage. Only FromDevDesc can change after construction; the other values are
 * read-only.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{21A590F5-39B4-420c-9C67-FDE0569544EB}")]
	[StorageVersion("3.4.0.0")]
    public class NonRedundantArea : GenericObject2, INonRedundantArea
    {
		[DefaultSerialization("Id")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		long _nId = 0;

		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		Guid _objGuid;

		[DefaultSerialization("Name")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		string _stName;

		/// <summary>
		/// The type is kept as a ushort and cast back to ObjectType when the ObjectType property is
		/// read.
		/// </summary>
		[DefaultSerialization("ObjectType")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		ushort _usType;

		/// <summary>
		/// This field belongs to a later storage version than the others, and its false default
		/// lets older stored data load with the flag off.
		/// </summary>
		[DefaultSerialization("FromDevDesc")]
		[StorageVersion("3.4.4.22")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageDefaultValue(false)]
		bool _bFromDevDesc = false;

		public NonRedundantArea()
		{ }

		/// <summary>
		/// Identifies the area by guid alone, so the name stays null and the type stays 0.
		/// </summary>
		public NonRedundantArea(long nId, Guid objGuid)
		{
			_nId = nId;
			_objGuid = objGuid;
			_bFromDevDesc = false;
		}
		/// <summary>
		/// The object guid is left as an empty Guid when an area is built by name and type.
		/// </summary>
		public NonRedundantArea(long nId, string stName, ObjectType eType, bool bFromDevDesc)
		{
			_nId = nId;
			_stName = stName;
			_usType = (ushort)eType;
			_bFromDevDesc = bFromDevDesc;
		}

		# region Implementation of INonRedundantArea

		public long Id
		{
			get { return this._nId; }
		}

		public Guid ObjectGuid
		{
			get { return this._objGuid; }
		}

		public string Name
		{
			get { return this._stName; }
		}

		public ObjectType ObjectType
		{
			get { return (ObjectType)this._usType; }
		}

		public bool FromDevDesc
		{
			get { return this._bFromDevDesc; }
			set { this._bFromDevDesc = value; }
		}

		# endregion
	}
}
