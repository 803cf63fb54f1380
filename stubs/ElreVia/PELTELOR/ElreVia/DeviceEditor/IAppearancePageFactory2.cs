// Stand-in of the host (IDE core) type IAppearancePageFactory2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    public interface IAppearancePageFactory2 : IAppearancePageFactory
    {
    }
}
