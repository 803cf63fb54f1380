// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 056: a parameter provider for a
// parameter of one connector.
namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// Parameter provider whose parameter lies in the host parameter set of one connector.
    /// </summary>
    public interface IConnectorParameterProvider : IParameterProvider
    {
    }
}
