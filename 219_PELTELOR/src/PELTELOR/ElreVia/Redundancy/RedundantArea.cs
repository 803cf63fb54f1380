/*
 * Describes an area kept in sync by redundancy as an id, a start given as a string, a size and a
 * device-description flag, each persisted and deep-copied. The id is fixed once the area is built,
 * and the other values can be set.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{CE248A42-DDAC-47ff-8A51-7D68BE26250C}")]
	[StorageVersion("3.4.0.0")]
	public class RedundantArea : GenericObject2, IRedundantArea
	{
		[DefaultSerialization("Id")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		long _nId = 0;

		[DefaultSerialization("Start")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		string _stStart;

		[DefaultSerialization("Size")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		long _nSize;

		/// <summary>
		/// This field belongs to a newer storage version than the others, so older data gets false
		/// from the storage default.
		/// </summary>
		[DefaultSerialization("FromDevDesc")]
		[StorageVersion("3.4.4.22")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		[StorageDefaultValue(false)]
		bool _bFromDevDesc = false;

		public RedundantArea()
		{

		}

		/// <summary>
		/// Values are stored as given, and nothing checks that the size is positive or that the
		/// start string is well formed.
		/// </summary>
		public RedundantArea(long nId, string stStart, long nSize, bool bFromDevDesc)
		{
			_nId		= nId;
			_stStart    = stStart;
			_nSize      = nSize;
			_bFromDevDesc = bFromDevDesc;
		}

		// Interface IRedundantArea
		public long Id
		{
			get { return _nId; }
		}

		public string Start
		{
			get {return this._stStart; }
			set {this._stStart = value; }
		}

        public long Size
        {
            get { return this._nSize; }
            set { this._nSize = value; }
        }

		public bool FromDevDesc
		{
			get { return this._bFromDevDesc; }
			set { this._bFromDevDesc = value; }
		}
    }
}
