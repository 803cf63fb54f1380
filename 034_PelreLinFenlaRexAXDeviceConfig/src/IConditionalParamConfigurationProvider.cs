/*
 * Creates an IConditionalParamConfiguration; the path argument is optional and defaults to null.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal interface IConditionalParamConfigurationProvider
    {
        IConditionalParamConfiguration Create(string path = null);
    }
}
