// Stand-in of the host (IDE core) type IObjectProperty: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Data that a plug-in attaches to an object as a property of it. (Members are added as parts need them.)</summary>
    public interface IObjectProperty
    {
    }
}
