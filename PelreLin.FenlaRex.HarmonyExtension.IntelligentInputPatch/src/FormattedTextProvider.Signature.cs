// The piece of part 172's FormattedTextProvider that the repository does not hold (the class is partial; this
// half is missing): finding the signature of a variable's type. Written for this build, compiled into 172.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.HarmonyExtension.IntelligentInputPatch
{
    partial class FormattedTextProvider
    {
        /// <summary>
        /// The signature of the type of the variable the identifier names (e.g. of FB_Motor for an
        /// instance "fbMotor : FB_Motor"); a type that is no user-defined type leaves the signature unchanged.
        /// </summary>
        private void ObtainSignature(IIdentifierInfo2 identifierInfo, int nProjectHandle, Guid objectGuid, ref ISignature signature)
        {
            IUserdefType userdefType = identifierInfo.Variable.Type as IUserdefType;
            if (userdefType == null)
                return;
            ISignature[] signatures = LanguageModelMgr.FindSignaturesByName(nProjectHandle, objectGuid, userdefType.ToString());
            if (signatures != null && signatures.Length > 0)
                signature = signatures[0];
        }
    }
}
