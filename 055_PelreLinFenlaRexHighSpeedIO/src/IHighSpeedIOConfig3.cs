/*
 * Adds reading and writing of an int counter mode to IHighSpeedIOConfig2.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IHighSpeedIOConfig3:IHighSpeedIOConfig2
    {
        int GetCounterMode();
        void SetCounterMode(int mode);
    }
}
