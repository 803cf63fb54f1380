// Stand-in of the host (IDE core) type IActionObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ActionObject
{
    /// <summary>An action whose implementation can be set.</summary>
    public interface IActionObject2 : IActionObject
    {
        void SetImplementation(PELTELOR.ElreVia.Core.Objects.IObject implementation);
    }
}
