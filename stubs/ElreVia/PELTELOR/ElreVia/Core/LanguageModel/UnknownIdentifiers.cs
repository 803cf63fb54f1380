// Stand-in of the host (IDE core): IPreCompileContext.ParseForUnknownIdentifiers, as an extension member (the stand-in's interface has implementers without it).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public static class UnknownIdentifiers
    {
        /// <summary>
        /// The identifiers of the text (code of the POU, or of its method/action when given) that the scope does not know;
        /// an empty array when there are none (a context of no stand-in precompile knows nothing: empty).
        /// </summary>
        public static IDeclarationInfo[] ParseForUnknownIdentifiers(this IPreCompileContext pcc, string stContent, string stPou, string stMethod)
        {
            var context = pcc as StandIn.PreCompileContext;
            return context == null ? new IDeclarationInfo[0] : context.ParseForUnknownIdentifiers(stContent, stPou, stMethod);
        }
    }
}
