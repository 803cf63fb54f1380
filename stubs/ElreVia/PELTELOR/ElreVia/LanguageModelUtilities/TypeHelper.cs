// Stand-in of the host's type helper (PELTELOR.ElreVia.LanguageModelUtilities): resolves a variable name in the signature
// declared for the object (no compiler: the language model stand-in holds what callers declared with SetSignature).
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    [TypeGuid("{3C7E1A94-2F58-4D0B-9E61-B8A4C5D2E713}")]
    public class TypeHelper : ITypeHelper
    {
        /// <summary>
        /// "name" or "Scope.name" (the last part is looked up) among the variables of the object's signature; null when the
        /// object has no signature or the name is no variable of it. Properties are not known to the stand-in.
        /// </summary>
        public IIECExprInfo GetIECExprInfo(string stExpr, Guid guidPouOrGlVarObj)
        {
            if (string.IsNullOrWhiteSpace(stExpr))
                return null;
            var lmm = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            IPreCompileContext pcc;
            ISignature signature = lmm?.FindSignature(guidPouOrGlVarObj, out pcc);
            if (signature == null)
                return null;
            string stName = stExpr.Trim();
            int nDot = stName.LastIndexOf('.');
            if (nDot >= 0)
                stName = stName.Substring(nDot + 1);
            foreach (IVariable variable in signature.All ?? new IVariable[0])
            {
                if (string.Equals(variable.Name, stName, StringComparison.OrdinalIgnoreCase))
                    return new ExprInfo(variable);
            }
            return null;
        }

        class ExprInfo : IIECExprInfo
        {
            public ExprInfo(IVariable variable) { Var = variable; }
            public IVariable Var { get; }
            public IType Type => Var.Type;
            public bool IsProperty => false;
        }
    }
}
