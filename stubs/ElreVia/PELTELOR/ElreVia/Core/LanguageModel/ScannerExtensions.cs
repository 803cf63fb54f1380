// Stand-in of the host (IDE core) type ScannerExtensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>
    /// The scanner read with a ref token (as some callers spell GetNext): the full scanner, which
    /// tells keywords, operators, literals and comments apart.
    /// </summary>
    public static class ScannerExtensions
    {
        public static TokenType GetNext(this IScanner scanner, ref IToken token)
        {
            StandIn.Scanner standIn = scanner as StandIn.Scanner;
            if (standIn != null)
                return standIn.GetNextToken(ref token);
            IToken next;
            TokenType type = scanner.GetNext(out next);
            token = next;
            return type;
        }
    }
}
