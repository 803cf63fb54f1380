// Part 043's own code that was not shipped: written for this build, compiled into 043_PelreLinFenlaRex.
namespace PelreLin.FenlaRex.Devices.Interface
{
    /// <summary>A card that sits in a numbered slot of an NIO device.</summary>
    public interface IFunctionCard : IDevice
    {
    }
}
