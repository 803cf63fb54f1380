// Stand-in of the host (IDE core) type IExtendedLibManItemAttributes: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Flags of a library reference.</summary>
    public interface IExtendedLibManItemAttributes
    {
        bool HideWhenReferencedAsDependency { get; set; }

        bool PublishSymbolsInContainer { get; set; }
    }
}
