// Stand-in of the host (IDE core) type _ISignature: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A signature as the language model manager holds it. (Members are added as parts need them.)</summary>
    public interface _ISignature
    {
        /// <summary>Inserts the variable at the index.</summary>
        void InsertVariable(_IVariable variable, int nIndex);
    }
}
