using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
namespace Hadron.Bindings.ModulesBase
{
	using Hadron.Bindings;

	/// <summary>
	/// Class containing matching Rule for Modules
	/// </summary>
	internal class ModuleDeviceMatch: IDeviceMatch
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public ModuleDeviceMatch()
		{
			// The connector name must match the one on the IO module bindings, or FindConnector
			// will find a different connector than those bindings use.
			connectorBind = new ConnectorBindAttribute( "Nexto.CYTATRO" );
		}

		/// <summary>
		/// Checks if a Device Identification given
		/// from Temp Family is a module device or not
		/// </summary>
		/// <param name="deviceIdentification">Device Identification</param>
		/// <returns>Result of Check</returns>
		public bool IsMatch ( IDeviceIdentification deviceIdentification )
		{
			// Module.IsDevice alone decides which devices receive the diagnostic binding.
			return AP.NextoVickie.Looks.Module.IsDevice( deviceIdentification );
		}

		/// <summary>
		/// Finds a connector for a module
		/// </summary>
		/// <param name="connectorCollection">Collection of Connectors</param>
		/// <returns>Found Connector</returns>
		public IConnector FindConnector ( IConnectorCollection connectorCollection )
		{
			// The lookup goes through the same attribute logic the bindings use, so both search
			// connectors in one way.
			return connectorBind.FindConnector( connectorCollection );
		}

		/// <summary>
		/// Binding with nexto connector
		/// </summary>
		private readonly ConnectorBindAttribute connectorBind;
	}
}
