/*
 * Builds shared compiled type objects for STRING, WSTRING and INT once, when the class is first
 * used, by running each type name through the language model's scanner and parser.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Calls
{
    internal static class TypeUtilities
    {
        internal static readonly ICompiledType StringType = ParseType("STRING");
        internal static readonly ICompiledType WStringType = ParseType("WSTRING");
        internal static readonly ICompiledType IntType = ParseType("INT");

        /// <summary>
        /// Field initializers call this in declaration order, so the language model manager must be
        /// reachable before the class is first touched.
        /// </summary>
        private static ICompiledType ParseType(string stType)
        {
            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
            IParser2 parser2 = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser2;
            return parser2.ParseTypeDeclaration();
        }
    }
}
