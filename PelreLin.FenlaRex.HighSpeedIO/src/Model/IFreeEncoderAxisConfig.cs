// Written for this build (part 056's own missing code, compiled into 056): the configuration of a free encoder axis
// as its callers use it (its basic settings and its transmission mechanism, which 042's editors show).
using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// A free encoder axis: axis type, position period and encoder type, plus scaling/gear ratio and direction.
    /// </summary>
    public interface IFreeEncoderAxisConfig : IFreeEncoderAxisBasic, ITransMechConfig
    {
    }
}
