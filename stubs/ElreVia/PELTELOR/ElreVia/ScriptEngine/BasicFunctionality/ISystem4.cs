// Stand-in of the host (IDE core) type ISystem4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>"system": progress of the running operation.</summary>
    public interface ISystem4 : ISystem3
    {
        bool abortable { get; set; }
        bool abort_autocheck { get; set; }
        bool aborting { get; }
        void progress_start(string description, int items = -1, string unit = "");
        void progress_step(string item, int completed = 1);
        void progress_absolute(string item, int absolute_progress);
    }
}
