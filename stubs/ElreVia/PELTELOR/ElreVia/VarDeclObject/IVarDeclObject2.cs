// Stand-in of the host (IDE core) type IVarDeclObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The declaration part of an object, second version. (Members are added as parts need them.)</summary>
    public interface IVarDeclObject2 : IVarDeclObject, PELTELOR.ElreVia.Core.Objects.IEmbeddedObject
    {
    }
}
