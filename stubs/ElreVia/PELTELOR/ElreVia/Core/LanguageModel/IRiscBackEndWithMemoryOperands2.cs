// Stand-in of the host (IDE core) type IRiscBackEndWithMemoryOperands2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A back end whose instructions take an operand from memory.</summary>
    public interface IRiscBackEndWithMemoryOperands2
    {
        /// <summary>True when the expression can be the memory operand of the operator.</summary>
        bool IsMemoryOperand(IExpression expr, TypeClass tc, Operator op);

        /// <summary>Reg := Reg op (the value of the expression in memory).</summary>
        void CodeRegisterMemoryOperatorEx(Operator op, TypeClass tc, ref IRegister Reg, IExpression exprMemory);
    }
}
