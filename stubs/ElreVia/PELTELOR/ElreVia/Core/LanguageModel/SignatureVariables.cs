// Stand-in of the host (IDE core) type SignatureVariables: a plain replacement so the parts compile and run; not the real host.
using System.Linq;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Members of the host's ISignature that the stand-in's interface leaves out: its variables by kind, taken from <see cref="ISignature.All"/>.</summary>
    public static class SignatureVariables
    {
        extension(ISignature signature)
        {
            /// <summary>The inputs (VAR_INPUT), in declaration order.</summary>
            public IVariable[] Inputs
            {
                get { return Of(signature, v => v.GetFlag(VarFlag.Input)); }
            }

            /// <summary>The in-outs (VAR_IN_OUT).</summary>
            public IVariable[] InOuts
            {
                get { return Of(signature, v => v.GetFlag(VarFlag.InOut)); }
            }

            /// <summary>The outputs (VAR_OUTPUT).</summary>
            public IVariable[] Outputs
            {
                get { return Of(signature, v => v.GetFlag(VarFlag.Output)); }
            }

            /// <summary>The local variables (VAR, VAR_TEMP, VAR_STAT), in declaration order.</summary>
            public IVariable[] Locals
            {
                get { return Of(signature, v => v.GetFlag(VarFlag.Local)); }
            }

            /// <summary>The inputs and in-outs, in declaration order.</summary>
            public IVariable[] AllInputs
            {
                get { return Of(signature, v => v.GetFlag(VarFlag.Input) || v.GetFlag(VarFlag.InOut)); }
            }

            /// <summary>The outputs and in-outs, in declaration order.</summary>
            public IVariable[] AllOutputs
            {
                get { return Of(signature, v => v.GetFlag(VarFlag.Output) || v.GetFlag(VarFlag.InOut)); }
            }
        }

        static IVariable[] Of(ISignature signature, System.Func<IVariable, bool> predicate)
        {
            IVariable[] all = signature.All ?? new IVariable[0];
            return all.Where(predicate).ToArray();
        }
    }
}
