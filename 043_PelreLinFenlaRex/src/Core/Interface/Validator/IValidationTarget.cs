/*
 * Where a check applies: an optional connector id, a parameter id, a component path, object and
 * parameter names, and the expected value.
 */
namespace PelreLin.FenlaRex.Core.Interface.Validator
{
    public interface IValidationTarget
    {
        int? ConnectorId { get; }
        long ParameterId { get; }
        string ComponentPath { get; }
        string ObjectName { get; }
        string ParameterName { get; }
        IExpectValue ExpectValue { get; }
    }
}
