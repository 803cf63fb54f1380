// Stand-in of the host (IDE core) type IEngine8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The engine, face 8.</summary>
    public interface IEngine8 : IEngine7
    {
        /// <summary>Creates the references to the files that projects use.</summary>
        External.IFileReferenceManager FileReferenceManager { get; }
    }
}
