using System;

namespace CodeBase.DeviceBinding
{
	/// <summary>
	/// Description attribute for accessing device binding information.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class PropertyDescriptionAttribute : Attribute
	{
		/// <summary>
		/// Gets if parameter has already parameter id.
		/// </summary>
		public bool HasParameterId { get; private set; }


		/// <summary>
		/// Gets or sets the description parameter id.
		/// </summary>
		public long ParameterId
		{
			get { return _parameterId; }
			// Assigning a value, even -1, marks the ID as present. HasParameterId is how callers
			// tell a set ID from the -1 default.
			set { _parameterId = value; HasParameterId = true; }
		}


		/// <summary>
		/// Gets or sets the sub element name.
		/// </summary>
		public string ParameterSubElementName { get; set; }


		/// <summary>
		/// Gets if parameter has already group id.
		/// </summary>
		public bool HasGroupId { get; private set; }


		/// <summary>
		/// Gets or sets the parameter group id.
		/// </summary>
		public int GroupId
		{
			get { return _groupId; }
			// Works like ParameterId: setting a value marks the group ID as present, independent
			// of the -1 default.
			set { _groupId = value; HasGroupId = true; }
		}


		/// <summary>
		/// Gets or sets the basetype.
		/// </summary>
		public string BaseType { get; set; }

		/// <summary>
		/// A -1 default with the flag still false means the property was never set in the
		/// attribute.
		/// </summary>
		private long _parameterId = -1;
		private int _groupId = -1;
	}
}
