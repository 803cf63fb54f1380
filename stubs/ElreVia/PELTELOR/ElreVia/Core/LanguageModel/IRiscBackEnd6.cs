// Stand-in of the host (IDE core) type IRiscBackEnd6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IRiscBackEnd6 : IRiscBackEnd5
    {
        /// <summary>Extends the value in the register to the full register width of its type class.</summary>
        void CodeExtendRegister(TypeClass tc, IRegister Reg);

        /// <summary>Calls an external (native) function; returns the register of its result.</summary>
        IRegister GenerateExternalFunctionCall(ICallExpression call, ISignature signToCall, IExpression expCallTarget);
    }
}
