// Stand-in of the host (IDE core) type IParameter3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A parameter whose description can be set.</summary>
    public interface IParameter3 : IParameter
    {
        void SetDescription(IStringRef description);
    }
}
