// Stand-in of the host (IDE core) type IVisuStructClientData: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>The data of a visualisation client. (Members are added as parts need them.)</summary>
    public interface IVisuStructClientData
    {
    }
}
