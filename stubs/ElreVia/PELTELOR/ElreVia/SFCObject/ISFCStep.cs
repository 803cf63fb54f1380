// Stand-in of the host (IDE core) type ISFCStep: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>A step of a chart: its name, its main, entry and exit actions and its action associations.</summary>
    public interface ISFCStep : ISFCElement
    {
        ISFCAttribute Name { get; }

        ISFCAttribute MainAction { get; }

        ISFCAttribute EntryAction { get; }

        ISFCAttribute ExitAction { get; }

        int ActionCount { get; }

        ISFCActionAssociation GetActionAssociation(int nIndex);

        /// <summary>The type of the step's implicit variable, as declared in the POU's namespace.</summary>
        string GetVariableType(string stNamespace);
    }
}
