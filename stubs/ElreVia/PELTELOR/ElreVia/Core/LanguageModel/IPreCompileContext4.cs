// Stand-in of the host (IDE core) type IPreCompileContext4: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface IPreCompileContext4 : IPreCompileContext3
    {
        /// <summary>The sizes in bytes of the variables (each with its signature at the same index); -1 for one whose size is not known.</summary>
        void CalculateVariableSizes(List<ISignature> signatures, List<IVariable> variables, ref List<int> sizes);
    }
}
