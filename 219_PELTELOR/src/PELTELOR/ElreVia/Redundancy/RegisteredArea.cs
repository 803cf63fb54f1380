/*
 * Records an area registered for an application: its id, the application guid, an area type, an
 * object guid, whether a GVL registration is wanted, and the list of its variables, all persisted
 * and deep-copied. Id, application guid and type are fixed after construction, while the object
 * guid, the variable list and the GVL flag can be changed.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{C3BBF1E7-80E4-4bb5-90F7-4BCA32B09027}")]
	[StorageVersion("3.4.0.0")]
    public class RegisteredArea : GenericObject2, IRegisteredArea
    {
		[DefaultSerialization("Id")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private long _lId;

		[DefaultSerialization("ApplicationGuid")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _appGuid;
		
		/// <summary>
		/// AreaType is stored as a ushort and cast back when the Type property is read.
		/// </summary>
		[DefaultSerialization("AreaType")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
        private ushort _type;

		[DefaultSerialization("ObjectGuid")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private Guid _objGuid;

		[DefaultSerialization("RegisterGVL")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private bool _bRegisterGVL;

		[DefaultSerialization("Variables")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private List<IAreaVariable> _lVars = new List<IAreaVariable>();

		public RegisteredArea()
		{ }

		public RegisteredArea(long lId, Guid appGuid, AreaType type, Guid objGuid, AreaVariable[] aVars, bool bRegisterGVL)
		{
			_lId = lId;
			_appGuid = appGuid;
			_type = (ushort)type;
            _objGuid = objGuid;
            // AddRange throws ArgumentNullException if aVars is null, and an empty array leaves
            // the list empty.
            _lVars.AddRange(aVars);
			_bRegisterGVL = bRegisterGVL;
		}

		#region Implementation of IRegisteredArea
		public long Id
		{
			get { return _lId; }
		}

		public Guid AppGuid
		{
			get { return _appGuid; }
		}

		public AreaType Type
		{
			get { return (AreaType)_type; }
		}

		public Guid ObjectGuid
		{
			get { return _objGuid; }
			set { _objGuid = value; }
		}

		public List<IAreaVariable> Variables
		{
			get { return _lVars; }
			// The setter swaps the whole list, so a caller still holding the old list no longer
			// sees this area's changes.
			set { _lVars = value; }
		}

		public bool RegisterGVL
		{
			get { return _bRegisterGVL; }
			set { _bRegisterGVL = value; }
		}
		#endregion
	}
}
