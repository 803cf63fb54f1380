// Stand-in of the host (IDE core) type IHiddenObjectAdorner: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Hides objects of the project from the user (a plug-in brings one).</summary>
    public interface IHiddenObjectAdorner
    {
        bool ShouldBeHidden(IMetaObjectStub mos);
    }
}
