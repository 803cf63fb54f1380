// Stand-in of the host (IDE core) type ObjectCasts: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    /// <summary>The host's cast helper on any object (x.As&lt;IFoo&gt;()).</summary>
    public static class ObjectCasts
    {
        /// <summary>The object as T; null when it is not one.</summary>
        public static T As<T>(this object obj) where T : class
        {
            return obj as T;
        }
    }
}
