// Stand-in of the host (IDE core) type IExtendedLibManItemAttributes2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Flags of a library reference, face 2.</summary>
    public interface IExtendedLibManItemAttributes2 : IExtendedLibManItemAttributes
    {
        bool SystemLibrary { get; set; }
    }
}
