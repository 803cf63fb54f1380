// Stand-in of the host (IDE core) type IProject6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>Newer face of a project. (Members are added as parts need them.)</summary>
    public interface IProject6 : IProject5
    {
        /// <summary>Marks the project file read-only, so that the project is not saved over it.</summary>
        void SetReadOnlyAttribute();
    }
}
