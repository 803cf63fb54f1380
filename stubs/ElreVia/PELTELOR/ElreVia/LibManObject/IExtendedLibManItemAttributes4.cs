// Stand-in of the host (IDE core) type IExtendedLibManItemAttributes4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Flags of a library reference, face 4.</summary>
    public interface IExtendedLibManItemAttributes4 : IExtendedLibManItemAttributes3
    {
        /// <summary>Whether the library's names are reached only qualified by its namespace.</summary>
        bool QualifiedOnly { get; set; }
    }
}
