using System;
using PELTELOR.ElreVia.Core.Objects;


namespace CodeBase.DeviceBinding
{
	/// <summary>Defines a reference to a parameter in an IO configuration or function block including module objects.</summary>
	public class ParameterReference2 : ParameterReference
	{
		#region Constructors
		/// <summary>Initializes an instance of the <typeref name="ParameterReference" /> class from a metaobject, an interface name and a parameter ID.</summary>
		/// <param name="metaObject">The metaobject containing the data element.</param>
		/// <param name="connectorId">The ID of a parameter's connector.</param>
		/// <param name="parameterId">The device-specific parameter ID.</param>
		/// <param name="subElementPath">In the case of structured parameters, the optional sub-element identifier, composed of sub-element names or indices in brackets (the latter applies only to array sub-types) and separated by a slash.</param>
		public ParameterReference2(IMetaObject metaObject, int connectorId, long parameterId, string subElementPath = null)
			: this(metaObject.ProjectHandle, metaObject.ObjectGuid, connectorId, parameterId, subElementPath)
		{
		}


		/// <summary>Initializes an instance of the <typeref name="ParameterReference" /> class from an interface name and a parameter ID.</summary>
		/// <param name="projectHandle">The projects handle from where the matching interface and parameter is fetched.</param>
		/// <param name="objectGuid">The objects GUID for which matching interface and parameter is fetched.</param>
		/// <param name="connectorId">The ID of a parameter's connector.</param>
		/// <param name="parameterId">The device-specific parameter ID.</param>
		/// <param name="subElementPath">In the case of structured parameters, the optional sub-element identifier, composed of sub-element names or indices in brackets (the latter applies only to array sub-types) and separated by a slash.</param>
		public ParameterReference2(int projectHandle, Guid objectGuid, int connectorId, long parameterId, string subElementPath = null)
			: base(connectorId, parameterId, subElementPath)
		{
			// Stores the project handle and the object GUID alongside the base reference. This
			// lets the reference locate its device object without an open editor. Unlike the first
			// constructor, this one never touches a metaobject, so it can be used when only the
			// handle and GUID are known.
			this.ProjectHandle = projectHandle;
			this.ObjectGuid = objectGuid;
		}
		#endregion Constructors
		#region Properties
		/// <summary>Gets the projects handle from where the matching interface and parameter is fetched.</summary>
		public int ProjectHandle { get; }


		/// <summary>Gets the objects GUID for which matching interface and parameter is fetched.</summary>
		public Guid ObjectGuid { get; }

		#endregion Properties
	}
}
