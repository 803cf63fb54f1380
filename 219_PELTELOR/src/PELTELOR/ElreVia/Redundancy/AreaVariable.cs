/*
 * Holds one variable of a registered area as a name string and a data-type string, both persisted
 * under VarName and VarDataType and deep-copied. The parameterless constructor leaves both null
 * for the storage layer to fill.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Redundancy
{
	[TypeGuid("{784117BD-2B2C-43b9-83F6-7FABC4F95DD3}")]
	[StorageVersion("3.4.0.0")]
	public class AreaVariable : GenericObject2, IAreaVariable 
	{
		[DefaultSerialization("VarName")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stName;

		[DefaultSerialization("VarDataType")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stDataType;

		public AreaVariable()
		{

		}

		/// <summary>
		/// Neither argument is checked, so null or empty values are kept as given.
		/// </summary>
		public AreaVariable(string stName, string stDataType)
		{
			_stName = stName;
			_stDataType = stDataType;
		}

		# region Implementation of IAreaVariable

		public string Name
		{
			get { return _stName;  }
			set { _stName = value; }
		}

		public string DataType
		{
			get { return _stDataType;  }
			set { _stDataType = value; }
		}

		# endregion
	}
}
