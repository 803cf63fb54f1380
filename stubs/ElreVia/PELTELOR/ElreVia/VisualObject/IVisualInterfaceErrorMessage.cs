// Stand-in of the host (IDE core) type IVisualInterfaceErrorMessage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>An error in the declaration of a visualization's interface.</summary>
    public interface IVisualInterfaceErrorMessage
    {
        string Text { get; }
    }
}
