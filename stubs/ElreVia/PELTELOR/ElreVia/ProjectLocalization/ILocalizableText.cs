// Stand-in of the host (IDE core) type ILocalizableText: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectLocalization
{
    /// <summary>A text of an object that a localization can translate.</summary>
    public interface ILocalizableText
    {
        string Text { get; }
    }
}
