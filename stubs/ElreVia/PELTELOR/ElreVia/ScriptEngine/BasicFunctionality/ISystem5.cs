// Stand-in of the host (IDE core) type ISystem5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>"system": state of the library loading.</summary>
    public interface ISystem5 : ISystem4
    {
        bool background_loading_of_libraries_finished { get; }
    }
}
