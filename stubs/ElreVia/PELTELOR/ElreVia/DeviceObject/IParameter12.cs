// Stand-in of the host (IDE core) type IParameter12: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter with a unit.</summary>
    public interface IParameter12 : IParameter10
    {
        /// <summary>The unit of the value (empty for none).</summary>
        string Unit { get; }

        void SetUnit(IStringRef unit);
    }
}
