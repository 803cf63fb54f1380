/*
 * Chooses the matcher for a parameter. A ParameterRange gets a range matcher built from its
 * ParameterIdRange string. Any other parameter gets an exact-ID matcher.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal class ParameterMatcherFactory : IParameterMatcherFactory
    {
        public IParamMatcher Create(IConditionalParameter param)
        {
            // ParameterRange is checked first, because its location is defined by an ID range
            // instead of a single ParameterId.
            if (!(param is ParameterRange parameterRange))
                return Create(param.ConnectorId, param.ParameterId, param.ComponentPath);
            return Create(parameterRange.ConnectorId, parameterRange.ParameterIdRange, parameterRange.ComponentPath);
        }

        public IParamMatcher Create(int connectorId, long paramId, string componentPath)
        {
            return new ParameterMatcher(connectorId, paramId, componentPath);
        }

        public IParamMatcher Create(int connectorId, string paramIdRange, string componentPath)
        {
            return new ParameterRangeMatcher(connectorId, paramIdRange, componentPath);
        }
    }
}
