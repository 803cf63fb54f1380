// Stand-in of the host (IDE core) type IVisualInterfaceService3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Reads the interface (the variables it is parameterized with) of a visualization.</summary>
    public interface IVisualInterfaceService3
    {
        void Initialize(IVisualObject visualObject);

        IVisualInterfaceVariable[] GetVariables(GetVariablesRequest request);

        /// <summary>The errors found reading the declaration.</summary>
        IVisualInterfaceErrorMessage[] GetErrorMessages();
    }
}
