// Stand-in of the host (IDE core) type IChangeForceValueService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>Asks the user for a value to write or force to an expression.</summary>
    public interface IChangeForceValueService
    {
        bool Invoke(string stExpression, string stType, string stCurrentValue, ref object oPreparedValue, bool bForced);
    }
}
