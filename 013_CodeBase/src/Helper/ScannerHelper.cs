/*
 * Asks the language model's scanner for an identifier token in the text and returns the scanner's
 * identifier for it, or null when Match reports a negative result; IsIdentifier only tests for
 * non-null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.Helper
{
    public static class ScannerHelper
    {
        public static bool IsIdentifier(string text)
        {
            return GetIdentifier(text) != null;
        }

        public static string GetIdentifier(string text)
        {
            IScanner scanner = AP.LanguageModelMgr.CreateScanner(text, true, true, true, true);

            if (scanner.Match(TokenType.Identifier, true, out IToken token) < 0)
            {
                return null;
            }

            return scanner.GetIdentifier(token);
        }
    }
}
