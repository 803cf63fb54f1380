// Stand-in of the host (IDE core) type ICallExpression: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A call of a function (e.g. LEN(s)).</summary>
    public interface ICallExpression : IExpression
    {
        /// <summary>What is called (e.g. the variable expression naming the function).</summary>
        IExpression Callee { get; }

        /// <summary>The inputs, in order; a positional input has no left side.</summary>
        IAssignmentExpression[] InputAssigns { get; }

        /// <summary>The outputs (name =&gt; variable).</summary>
        IAssignmentExpression[] OutputAssigns { get; }
        /// <summary>The condition of a conditional call (of the graphical languages), or null.</summary>
        IExpression Condition { get; }

        /// <summary>The offset of the call's intermediate results in the scratch space of the calling POU.</summary>
        int ScratchOffset { get; }
    }
}
