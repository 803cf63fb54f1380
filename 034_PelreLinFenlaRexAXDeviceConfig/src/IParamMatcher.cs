/*
 * Tests whether a connector, parameter id and component path match.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IParamMatcher
    {
        bool IsMatch(int connectorId, long paramId, string[] componentPath);
    }
}
