// Stand-in of the host (IDE core) member IObjectManager.IsObjectToModify, as an extension method (the stand-in has it on IObjectManager6 only; the interface has implementers without it): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Whether an object is taken for modification, asked of any object manager.</summary>
    public static class ObjectManagerModifyState
    {
        /// <summary>Whether the meta object's object is taken for modification (and not yet stored back).</summary>
        public static bool IsObjectToModify(this IObjectManager objectManager, IMetaObject metaObject)
        {
            var manager6 = objectManager as IObjectManager6;
            return manager6 != null ? manager6.IsObjectToModify(metaObject) : metaObject != null && metaObject.IsToModify;
        }
    }
}
