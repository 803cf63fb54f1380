/*
 * Prioritised check of whether one logical function may update another.
 */
namespace PelreLin.FenlaRex.HighSpeedIO
{
    public interface IUpdateStrategy
    {
        int Priority { get; }

        bool CanUpdate(ILogicalFunction source, ILogicalFunction target);
    }
}
