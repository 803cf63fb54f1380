// Stand-in of the host (IDE core) type InvalidProjectHandleException: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Thrown where a project handle names no open project.</summary>
    public class InvalidProjectHandleException : System.Exception
    {
        public InvalidProjectHandleException(int nProjectHandle)
            : base(string.Format("There is no project with handle {0}.", nProjectHandle))
        {
        }
    }
}
