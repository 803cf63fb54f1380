// Stand-in of the host (IDE core) type IGeneratedObjectProtector: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// A plug-in that guards the objects its generator made: asked before an editor modifies an object, it cancels
    /// the modification (with its reason) when the object is one it protects.
    /// </summary>
    public interface IGeneratedObjectProtector
    {
        void CheckPermissionToModify(object editor, MetaObjectCancelEventArgs args);
    }
}
