// Stand-in half of the host's IEC text editor plug-in (type AbstractFB_InitSupportingBuilder): compiled into part 178 beside its files,
// a plain replacement so the part compiles and runs; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>
    /// Finds the signature a quick tip describes: the POU called by an access path, or the FB_Init
    /// method of the function block of an instance being declared.
    /// </summary>
    internal abstract class AbstractFB_InitSupportingBuilder
    {
        const string FB_INIT = "FB_Init";

        /// <summary>The implicit parameters that every FB_Init has (the caller never passes them).</summary>
        static readonly string[] s_defaultFB_InitParameters = { "bInitRetains", "bInCopyCode" };

        /// <summary>The signature that contains the elements the access path names (in the object), and those elements.</summary>
        protected void DetermineSignature(Guid gdObject, string stAccessPath, out ISignature sign, out IPreCompileContext pcc, out IIdentifierInfo[] identifiers)
        {
            sign = null;
            pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(Guid.Empty);
            identifiers = null;
            if (pcc == null || string.IsNullOrEmpty(stAccessPath))
                return;
            bool bSuccessfulFinally;
            identifiers = pcc.FindSubelements(gdObject, stAccessPath, FindSubelementsFlags.CaseSensitive | FindSubelementsFlags.InterfaceOnly, out bSuccessfulFinally);
            if (identifiers != null && identifiers.Length > 0)
                sign = (identifiers[0] as IIdentifierInfo2)?.ContainingSignature;
            if (identifiers == null)
                identifiers = new IIdentifierInfo[0];
        }

        /// <summary>The FB_Init method of the function block that the access path (a declared instance or a type) names.</summary>
        protected ISignature DetermineFBInitSignature(Guid gdObject, string stAccessPath, out IPreCompileContext pcc)
        {
            ISignature sign;
            IIdentifierInfo[] identifiers;
            DetermineSignature(gdObject, stAccessPath + "." + FB_INIT, out sign, out pcc, out identifiers);
            if (sign != null && string.Equals(sign.Name, FB_INIT, StringComparison.OrdinalIgnoreCase))
                return sign;
            return null;
        }

        protected bool IsDefaultFB_InitParameter(IVariable var)
        {
            foreach (string stName in s_defaultFB_InitParameters)
                if (string.Equals(var.Name, stName, StringComparison.OrdinalIgnoreCase))
                    return true;
            return false;
        }

        /// <summary>Whether the variable is the return value of the signature (named as the signature).</summary>
        protected bool IsDefaultVarOutput(IVariable var, ISignature sign)
        {
            return string.Equals(var.Name, sign.Name, StringComparison.OrdinalIgnoreCase);
        }
    }
}
