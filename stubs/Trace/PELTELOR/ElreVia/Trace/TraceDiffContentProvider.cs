// Stand-in of the host (IDE core) type TraceDiffContentProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Trace
{
    /// <summary>The content of a trace object in a project compare/merge.</summary>
    public class TraceDiffContentProvider
    {
        readonly object _leftObject;

        public TraceDiffContentProvider(object leftObject)
        {
            _leftObject = leftObject;
        }

        /// <summary>Ends the merge; the result is the left object, modified.</summary>
        public object Finish()
        {
            object leftToModify = GetLeftToModify(_leftObject);
            return leftToModify;
        }

        static object GetLeftToModify(object leftObject)
        {
            return leftObject;
        }
    }
}
