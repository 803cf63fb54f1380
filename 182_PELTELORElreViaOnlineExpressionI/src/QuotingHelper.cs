using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Helper class to check a given string literal whether it is already quoted or whether
    /// it needs to be quoted and to quote it accordingly
    /// </summary>
    public class QuotingHelper
    {
        private string _stQuote;

        /// <summary>
        /// Public constructor
        /// </summary>
        /// <param name="bWstringResult">Flags whether the string literal represents a STRING or a WSTRING literal</param>
        public QuotingHelper(bool bWstringResult)
        {
            if (bWstringResult)
            {
                _stQuote = '"'.ToString();
            }
            else
            {
                _stQuote = '\''.ToString();
            }
        }

        /// <summary>
        /// Quotes the given string literal if it is not already quoted
        /// </summary>
        /// <param name="stLiteralToQuote">A string literal to quote</param>
        /// <returns>A quoted string literal</returns>
        public string QuoteLiteral(string stLiteralToQuote)
        {
            // Null or empty input yields an empty quoted literal, two quote characters.
            if (string.IsNullOrEmpty(stLiteralToQuote))
            {
                return _stQuote + _stQuote;
            }

            // At most one quote is removed at each end, so "'abc'" stays "'abc'" while "abc'"
            // becomes "'abc'"; a single quote character alone becomes "''".
            if (stLiteralToQuote.StartsWith(_stQuote))
            {
                stLiteralToQuote = stLiteralToQuote.Remove(0, 1);
            }

            if (stLiteralToQuote.EndsWith(_stQuote))
            {
                stLiteralToQuote = stLiteralToQuote.Substring(0, stLiteralToQuote.Length - 1);
            }

            return _stQuote + stLiteralToQuote + _stQuote;
        }
    }
}
