// Written for this build (the part's missing code, namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models): where the
// CANopen card's parser finds its parameters; its callers pass it as the connector id of a connector parameter provider.
namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    internal static class ProviderType
    {
        /// <summary>The card's data model: the host parameters of its connector 2 (the connector its editor pages edit).</summary>
        public const int DataModel = Constants.CONNECTOR_ID;
    }
}
