// Stand-in of the host (IDE core) type IObjectManager9: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The object manager, face 9.</summary>
    public interface IObjectManager9 : IObjectManager8
    {
        /// <summary>The shared string and schema tables the project's file was read with, or null.</summary>
        ISharedDataStorage GetSharedDataStorage(int nProjectHandle);
    }
}
