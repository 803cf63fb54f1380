/*
 * A device validator tied to one parameter, with an optional connector.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    internal interface IParameterValidator : IDeviceValidator
    {
        int? ConnectorId { get; }
        long ParameterId { get; }
    }
}
