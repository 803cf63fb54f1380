/*
 * Declares a condition keyed by connector, parameter id and component path, with a string value
 * and a settable owning conditional parameter.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface ICondition
    {
        int ConnectorId { get; set; }

        long ParameterId { get; }

        string ComponentPath { get; }

        string Value { get; }

        IConditionalParameter Owner { get; set; }
    }
}
