// Stand-in of the host (IDE core) type ISFCTransition: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>A transition of a chart; its name is its condition or the name of its transition object.</summary>
    public interface ISFCTransition : ISFCElement
    {
        ISFCAttribute Name { get; }

        /// <summary>The name of the transition's implicit variable in the POU.</summary>
        string VariableName { get; }

        /// <summary>The type of the transition's implicit variable, as declared in the POU's namespace.</summary>
        string GetVariableType(string stNamespace);
    }
}
