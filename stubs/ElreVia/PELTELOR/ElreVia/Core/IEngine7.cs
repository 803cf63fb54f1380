// Stand-in of the host (IDE core) type IEngine7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface IEngine7 : IEngine3
    {
        /// <summary>
        /// Told by a launcher without window that the console is ready: the engine then runs what
        /// the command line asks for (--executecommand=, --runscript=).
        /// </summary>
        void ReportConsoleReady();
    }
}
