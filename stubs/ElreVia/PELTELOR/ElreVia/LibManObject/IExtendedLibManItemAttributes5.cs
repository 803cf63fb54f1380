// Stand-in of the host (IDE core) type IExtendedLibManItemAttributes5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Flags of a library reference, face 5 (implemented by part 180's AbstractLibManItem).</summary>
    public interface IExtendedLibManItemAttributes5 : IExtendedLibManItemAttributes4
    {
        /// <summary>Whether the reference may stay unresolved.</summary>
        bool Optional { get; set; }
    }
}
