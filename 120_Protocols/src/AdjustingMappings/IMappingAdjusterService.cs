namespace Protocols.AdjustingMappings
{
	using System.Collections.Generic;
	using CodeBase.DeviceBinding;

	/// <summary>
	/// Merges the initializations with any existing mapping arguments according to the options.
	/// </summary>
	public interface IMappingAdjusterService
	{
		/// <summary>
		/// Creates the adjust arguments for a device mapping. The device mapping must be a DeviceBinding.
		/// </summary>
		/// <param name="options">Options to update the mapping.</param>
		/// <param name="initializations">Initializations from a connector [<see cref="IInitializationsProvider"/> or <see cref="IConnectorInitialization"/>] or deviceBindingService.</param>
		/// <param name="baseMappingArguments">The already existing mappings.</param>
		/// <returns>Adjusted mappings</returns>
		IMappingAdjustArgs CreateArguments(AdjustingOptions options, IEnumerable<string> initializations, string baseMappingArguments);
	}
}
