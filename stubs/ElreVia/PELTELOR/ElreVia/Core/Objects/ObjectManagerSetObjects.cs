// Stand-in of the host (IDE core) type ObjectManagerSetObjects: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// IObjectManager.SetObject with the parameter names 232 passes by name (commit, progressMonitor); other parts name them
    /// store and nPositionInHistory, so this spelling is an extension member that calls the manager's own.
    /// </summary>
    public static class ObjectManagerSetObjects
    {
        public static void SetObject(this IObjectManager objectMgr, IMetaObject metaObject, bool commit, object progressMonitor)
        {
            objectMgr.SetObject(metaObject, commit, progressMonitor);
        }
    }
}
