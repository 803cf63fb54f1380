// Stand-in of the host (IDE core) type _IVariable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A variable of a signature as the language model manager holds it. (Members are added as parts need them.)</summary>
    // 219 hands an _IVariable where a variable of the language model is taken: it is one (added for this build).
    public interface _IVariable : PELTELOR.ElreVia.Core.LanguageModel.IVariable
    {

        /// <summary>Whether the variable is a property (read through accessor methods).</summary>
        bool IsProperty { get; }

        /// <summary>The id of the variable in its signature.</summary>
        int Id { get; }

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.VarFlag flag);
    }
}
