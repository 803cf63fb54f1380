// Stand-in of the host (IDE core) type IRiscFrontEnd2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What a RISC back end asks of its front end.</summary>
    public interface IRiscFrontEnd2 : IRiscFrontEnd
    {
        /// <summary>A new empty register manager, for the back end to fill with its registers.</summary>
        IRegisterManager CreateDefaultRegisterManager();

        /// <summary>A new empty compiled code for the POU whose generation starts.</summary>
        IRiscCompiledCode CreateDefaultCompiledCode();

        /// <summary>Generates the expression; returns the register of its value.</summary>
        IRegister Generate(IExpression expr);

        void CodeMemcopy(IRegister RegSrc, IRegister RegDest, uint count);

        void CodeStringCopy(IRegister RegSrc, IRegister RegDest, uint uiSize, TypeClass tc);

        /// <summary>MIN or MAX of two strings; the result is in Reg1.</summary>
        void CodeMinMax(Operator op, TypeClass tc, IRegister Reg1, IRegister Reg2);

        void CodeStringCompare(Operator oc, TypeClass tc, IRegister Reg1, IRegister Reg2, ref IRegister RegDest);
    }
}
