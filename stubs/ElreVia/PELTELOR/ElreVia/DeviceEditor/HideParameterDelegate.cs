// Stand-in of the host (IDE core) type HideParameterDelegate: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceEditor
{
    /// <summary>Filter of a connector editor: true hides the parameter in the generic parameter editor.</summary>
    public delegate bool HideParameterDelegate(long lParameterId, string[] componentPath);
}
