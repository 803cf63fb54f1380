// Written for this build (part 056's own missing code, compiled into 056): the transmission mechanism of an encoder
// axis as its view model uses it.
namespace PelreLin.FenlaRex.HighSpeedIO.Model
{
    /// <summary>
    /// Scaling, gear ratio and mechanism of an encoder axis, with its counting direction and name.
    /// </summary>
    public interface IEncoderTransMechEX : ITransMech
    {
        bool InvertDirection { get; set; }

        string AxisName { get; }
    }
}
