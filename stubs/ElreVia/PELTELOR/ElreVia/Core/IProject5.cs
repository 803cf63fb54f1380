// Stand-in of the host (IDE core) type IProject5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface IProject5 : IProject
    {
        /// <summary>Whether the user saved the project explicitly (not an automatic save).</summary>
        bool ExplicitlySaved { get; set; }
    }
}
