// Stand-in of the host (IDE core) type IParamInstance: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PouObject
{
    /// <summary>A parameter of a list (e.g. of a task's trigger) with its value.</summary>
    public interface IParamInstance
    {
        string Name { get; }

        /// <summary>The value as text (empty: not set).</summary>
        string Value { get; set; }
    }
}
