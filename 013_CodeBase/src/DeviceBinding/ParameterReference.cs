using System.Diagnostics.CodeAnalysis;


namespace CodeBase.DeviceBinding
{
	/// <summary>Wrapper for combination of connector id, parameter id and device-specific sub-element path.</summary>
	public class ParameterReference
	{
		#region Constructors
		/// <summary>Wrapper for combination of connector id, parameter id and device-specific sub-element path.</summary>
		/// <param name="paramRef"></param>
		public ParameterReference(ParameterReference paramRef)
			: this(paramRef.ConnectorId, paramRef.ParameterId, paramRef.SubElementPath)
		{
		}


		/// <summary>
		/// Initializes new instance.
		/// </summary>
		/// <param name="connectorId">Connector Id</param>
		/// <param name="parameterId">Parameter Id</param>
		/// <param name="subElementPath">Sub element path</param>
		public ParameterReference(int connectorId, long parameterId, string subElementPath = null)
		{
			// Values are stored as given. A null SubElementPath means the whole parameter is
			// addressed.
			ConnectorId = connectorId;
			ParameterId = parameterId;
			SubElementPath = subElementPath;
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the connector Id.
		/// </summary>
		public int ConnectorId { get; private set; }


		/// <summary>
		/// Gets the parameter Id.
		/// </summary>
		public long ParameterId { get; private set; }


		/// <summary>
		/// Gets the sub element path.
		/// </summary>
		public string SubElementPath { get; private set; }
		#endregion
	}
}
