// Stand-in of the host (IDE core) type IVarDeclObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VarDeclObject
{
    /// <summary>The declaration part of an object. (Members are added as parts need them.)</summary>
    public interface IVarDeclObject
    {
    }
}
