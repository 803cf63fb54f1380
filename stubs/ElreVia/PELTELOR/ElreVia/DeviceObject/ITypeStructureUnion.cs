// Stand-in of the host (IDE core) type ITypeStructureUnion: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A structure (or union) data type of a device, to which components are added.</summary>
    public interface ITypeStructureUnion : ITypeDefinition
    {
        /// <summary>Adds a component of the type (e.g. "std:UDINT") with its comment and default value.</summary>
        void AddComponent(string stIdentifier, string stType, IStringRef comment, string stDefault);
    }
}
