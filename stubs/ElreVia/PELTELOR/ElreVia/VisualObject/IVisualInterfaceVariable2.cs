// Stand-in of the host (IDE core) type IVisualInterfaceVariable2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>A variable of a visualization's interface, second version: its name as declared.</summary>
    public interface IVisualInterfaceVariable2 : IVisualInterfaceVariable
    {
        string OrgName { get; }
    }
}
