// Written for this build: the piece of part 171's IntelligentInputInfoCreator that the repository does not hold (the class
// is partial; this half is missing): finding the signature of an instance's type. Compiled into 171.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.HarmonyExtension.IECTextEditorPatch
{
    public static partial class IntelligentInputInfoCreator
    {
        /// <summary>
        /// The signature of the type of the variable the identifier names (e.g. of FB_Motor for an instance
        /// "fbMotor : FB_Motor"); a variable of no user-defined type leaves the signature unchanged.
        /// </summary>
        private static void ObtainSignature(IIdentifierInfo2 identifierInfo, int nProjectHandle, Guid objectGuid, ref ISignature signature)
        {
            IUserdefType userdefType = identifierInfo.Variable.Type as IUserdefType;
            if (userdefType == null)
                return;
            ISignature[] signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName(nProjectHandle, objectGuid, userdefType.ToString());
            if (signatures != null && signatures.Length > 0)
                signature = signatures[0];
        }
    }
}
