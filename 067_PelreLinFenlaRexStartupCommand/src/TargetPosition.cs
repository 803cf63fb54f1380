/*
 * Two target positions: SDCard, value 0, and Local, value 1.
 */
namespace PelreLin.FenlaRex.StartupCommand
{
    public enum TargetPosition
    {
        SDCard = 0,

        Local
    }
}
