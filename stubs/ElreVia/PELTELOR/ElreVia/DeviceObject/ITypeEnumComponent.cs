// Stand-in of the host (IDE core) type ITypeEnumComponent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A value of an enumeration type: its name and its value as text.</summary>
    public interface ITypeEnumComponent
    {
        string Name { get; }

        string Value { get; }
    }
}
