// Written for this build: the part's polarity description of a pin (IAXModel.cs names it; not shipped).
namespace PelreLin.FenlaRex.DeviceEditor.AXModules
{
    /// <summary>Where a pin's polarity (normally open or closed) is set.</summary>
    public interface IPinPolarityDescription : IPinCommonParameter, IDeserializable
    {
    }
}
