// Stand-in of the host (IDE core) type IGetLibInformation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Information about the libraries of a project, kept between lookups (a buffer of the precompile utilities).</summary>
    public interface IGetLibInformation
    {
    }
}
