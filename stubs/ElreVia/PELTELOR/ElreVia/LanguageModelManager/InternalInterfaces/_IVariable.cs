// Stand-in of the host (IDE core) type _IVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A variable of a signature as the language model manager holds it. (Members are added as parts need them.)</summary>
    public interface _IVariable
    {
    }
}
