// Stand-in of the host (IDE core) type IScriptTreeObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ScriptEngine.BasicFunctionality
{
    /// <summary>A node of a project's tree as scripts see it (the project itself is the root).</summary>
    public interface IScriptTreeObject
    {
        bool is_root { get; }

        /// <summary>The handle of the node's project.</summary>
        int handle { get; }

        /// <summary>The node's project as scripts see it.</summary>
        IExtendedObject<IScriptProject> project { get; }
    }
}
