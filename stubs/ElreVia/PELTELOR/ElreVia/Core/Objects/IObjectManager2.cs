// Stand-in of the host (IDE core) type IObjectManager2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Second face of the object manager. (Members are added as parts need them.)</summary>
    public interface IObjectManager2 : IObjectManager
    {
        /// <summary>Removes the object (with the objects below it) without asking whether its parent allows it.</summary>
        void RemoveObjectWithoutParentCheck(int nProjectHandle, System.Guid objectGuid);
    }
}
