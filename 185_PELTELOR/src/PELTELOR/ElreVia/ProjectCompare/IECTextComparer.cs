/*
 * Compares two texts by scanning both with the language-model scanner and walking the two token
 * streams in step, requiring the same token type and text at each position. The ignore flags
 * decide which comments and whitespace the scanners keep, so dropped parts never reach the
 * comparison.
 */
using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectCompare
{
	[TypeGuid("{0DE75C6C-57AC-4718-806D-B36009CA45DE}")]
	public class IECTextComparer : IIECTextComparer
	{
		public bool CheckEquality(string stLeftText, string stRightText, bool bIgnoreWhitespace, bool bIgnoreComments)
		{
            bool bDiscardWhitespaceInfo = bIgnoreWhitespace;
            bool bDiscardCommentInfo = bIgnoreComments;
            bool bDiscardPragmaInfo = true;
            // Ignoring whitespace also sets the scanner's fifth argument to false.
            bool bDiscardAllTokenValues = bIgnoreWhitespace;

		    IScanner leftScanner = APEnvironment.LanguageModelMgr.CreateScanner(stLeftText, !bDiscardCommentInfo,
		                                                                        !bDiscardWhitespaceInfo, bDiscardPragmaInfo, !bDiscardAllTokenValues);
            IScanner rightScanner = APEnvironment.LanguageModelMgr.CreateScanner(stRightText, !bDiscardCommentInfo,
                                                                                 !bDiscardWhitespaceInfo, bDiscardPragmaInfo, !bDiscardAllTokenValues);

            IToken leftToken;
            IToken rightToken;
            // The loop ends on the left stream's EndOfStream. Because the types must match at
            // every step, the right stream reaches EndOfStream at the same step, and a shorter
            // text shows up as a type mismatch.
            do
            {
                leftScanner.GetNext(out leftToken);
                rightScanner.GetNext(out rightToken);

                if (leftToken.Type != rightToken.Type)
                    return false;
                if (leftScanner.GetTokenText(leftToken) != rightScanner.GetTokenText(rightToken))
                    return false;
            } while (leftToken.Type != TokenType.EndOfStream);

            return true;
		}
	}
}
