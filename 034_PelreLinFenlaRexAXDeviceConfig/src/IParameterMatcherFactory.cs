/*
 * Builds an IParamMatcher from a conditional parameter, from a single parameter id, or from a
 * parameter id range given as a string.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IParameterMatcherFactory
    {
        IParamMatcher Create(IConditionalParameter param);

        IParamMatcher Create(int connectorId, long paramId, string componentPath);

        IParamMatcher Create(int connectorId, string paramIdRange, string componentPath);
    }
}
