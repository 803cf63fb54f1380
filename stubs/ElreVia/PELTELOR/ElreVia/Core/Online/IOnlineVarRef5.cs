// Stand-in of the host (IDE core) type IOnlineVarRef5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Newer face of a monitored variable: flow control of the code position it belongs to.</summary>
    public interface IOnlineVarRef5 : IOnlineVarRef
    {
        /// <summary>Whether the code position of the variable was executed in the last cycle.</summary>
        bool Reached { get; }

        /// <summary>Whether the value comes from flow control.</summary>
        bool FlowControl { get; }
    }
}
