namespace CodeBase.Extensions
{
    using System;
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// Contains the extensions of <see cref="IScanner"/>.
    /// </summary>
    public static class ScannerExtension
    {
        /// <summary>
        /// Checks current token is matched with <paramref name="expectedTokenType"/> or not. <para/>
        /// If matched, updates <paramref name="token"/> to current token and calls <see cref="IScanner.Match(TokenType, bool, out IToken)"/> to get next token, then returns True. <para/>
        /// If unmatched, updates <paramref name="token"/> to null and does nothing, then returns False.
        /// </summary>
        /// <param name="scanner">The scanner. </param>
        /// <param name="expectedTokenType">The expecte token type. </param>
        /// <param name="exceptEndOfInputAfterThat">The except end of input after that. </param>
        /// <param name="token">The output token. </param>
        /// <returns>Whether is matched or not.</returns>
        public static bool IsMatch(this IScanner scanner, TokenType expectedTokenType, bool exceptEndOfInputAfterThat, out IToken token)
        {
            if (scanner == null)
            {
                throw new ArgumentNullException("scanner");
            }

            // Success is any non-negative result of Match; a negative result is taken as no match,
            // so callers never see the raw index.
            return scanner.Match(expectedTokenType, exceptEndOfInputAfterThat, out token) >= 0;
        }

        /// <summary>
        /// Checks current token is matched with <paramref name="expectedTokenType"/> or not. <para/>
        /// If matched, updates token to current token and calls <see cref="IScanner.Match(TokenType, bool, out IToken)"/> to get next token, then returns True. <para/>
        /// If unmatched, updates token to null and does nothing, then returns False.
        /// </summary>
        /// <param name="scanner">The scanner. </param>
        /// <param name="expectedTokenType">The expecte token type. </param>
        /// <param name="exceptEndOfInputAfterThat">The except end of input after that. </param>
        /// <returns>Whether is matched or not.</returns>
        public static bool IsMatch(this IScanner scanner, TokenType expectedTokenType, bool exceptEndOfInputAfterThat)
        {
            // The token is discarded; only the match result matters to callers of this overload.
            IToken token;
            return IsMatch(scanner, expectedTokenType, exceptEndOfInputAfterThat, out token);
        }

        /// <summary>
        /// Checks current token is matched with <paramref name="expectedOperator"/> or not. <para/>
        /// If matched, updates <paramref name="operatorToken"/> to current token and calls <see cref="IScanner.Match(TokenType, bool, out IToken)"/> to get next token, then returns True. <para/>
        /// If unmatched, updates <paramref name="operatorToken"/> to null and does nothing, then returns False.
        /// </summary>
        /// <param name="scanner">The scanner. </param>
        /// <param name="expectedOperator">The expecte operator. </param>
        /// <param name="exceptEndOfInputAfterThat">The except end of input after that. </param>
        /// <param name="operatorToken">The output operator token. </param>
        /// <returns>Whether is matched or not.</returns>
        public static bool IsMatchOperator(this IScanner scanner, Operator expectedOperator, bool exceptEndOfInputAfterThat, out IToken operatorToken)
        {
            // Remember the position before matching so that a token of the right type but the
            // wrong operator can be undone.
            var oldToken = scanner.CurrentToken;
            // IsMatch has already advanced past the token when the operator check runs, so a wrong
            // operator still consumes input until the position is restored below.
            if (IsMatch(scanner, TokenType.Operator, exceptEndOfInputAfterThat, out operatorToken) && scanner.GetOperator(operatorToken) == expectedOperator)
            {
                return true;
            }

            // Rewinds to the saved token so a failed operator match leaves the scanner where it
            // started; operatorToken may still hold the rejected token here.
            scanner.SetPosition(oldToken);
            return false;
        }

        /// <summary>
        /// Checks current token is matched with <paramref name="expectedOperator"/> or not. <para/>
        /// If matched, updates <paramref name="operatorToken"/> to current token and calls <see cref="IScanner.Match(TokenType, bool, out IToken)"/> to get next token, then returns True. <para/>
        /// If unmatched, updates <paramref name="operatorToken"/> to null and does nothing, then returns False.
        /// </summary>
        /// <param name="scanner">The scanner. </param>
        /// <param name="expectedOperator">The expecte operator. </param>
        /// <param name="exceptEndOfInputAfterThat">The except end of input after that. </param>
        /// <returns>Whether is matched or not.</returns>
        public static bool IsMatchOperator(this IScanner scanner, Operator expectedOperator, bool exceptEndOfInputAfterThat)
        {
            IToken operatorToken;
            return IsMatchOperator(scanner, expectedOperator, exceptEndOfInputAfterThat, out operatorToken);
        }

        /// <summary>
        /// Parses with flags.
        /// </summary>
        /// <param name="scanner">The scanner. </param>
        /// <param name="allFlagsValue">Flags value for all flags of the scanner. </param>
        /// <param name="parseScanner">The delegate to parse the text with the scanner. </param>
        /// <typeparam name="TOutput">The output type of parsing the scanner. </typeparam>
        /// <returns>The result of parsing the scanner. </returns>
        public static TOutput ParseWithFlags<TOutput>(this IScanner scanner, bool allFlagsValue, Func<IScanner, TOutput> parseScanner)
        {
            return scanner.ParseWithFlags(allFlagsValue, allFlagsValue, allFlagsValue, allFlagsValue, parseScanner);
        }

        /// <summary>
        /// Parses with flags.
        /// </summary>
        /// <param name="scanner">The scanner. </param>
        /// <param name="includeComments">Flags value for the flag 'IncludeComments' of the scanner. </param>
        /// <param name="includeEndOfLines">Flags value for the flag 'IncludeEndOfLines' of the scanner. </param>
        /// <param name="includePragmas">Flags value for the flag 'IncludePragmas' of the scanner. </param>
        /// <param name="includeWhitespaces">Flags value for the flag 'IncludeWhitespaces' of the scanner. </param>
        /// <param name="parseScanner">The delegate to parse the text with the scanner. </param>
        /// <typeparam name="TOutput">The output type of parsing the scanner. </typeparam>
        /// <returns>The result of parsing the scanner. </returns>
        public static TOutput ParseWithFlags<TOutput>(this IScanner scanner, bool includeComments, bool includeEndOfLines, bool includePragmas, bool includeWhitespaces, Func<IScanner, TOutput> parseScanner)
        {
            if (scanner == null)
            {
                throw new ArgumentNullException("scanner");
            }

            // Save all four flags first so they can be put back after parsing, leaving the scanner
            // as the caller had it.
            var oldIncludeComments = scanner.IncludeComments;
            var oldIncludeEndOfLines = scanner.IncludeEndOfLines;
            var oldIncludePragmas = scanner.IncludePragmas;
            var oldIncludeWhitespaces = scanner.IncludeWhitespaces;

            scanner.IncludeComments = includeComments;
            scanner.IncludeEndOfLines = includeEndOfLines;
            scanner.IncludePragmas = includePragmas;
            scanner.IncludeWhitespaces = includeWhitespaces;

            // The flags are restored only if the delegate returns normally; an exception thrown
            // here leaves the scanner with the new flag values.
            var result = parseScanner(scanner);

            // Restore in the same order the flags were set; the result was already captured above,
            // so restoring cannot change it.
            scanner.IncludeComments = oldIncludeComments;
            scanner.IncludeEndOfLines = oldIncludeEndOfLines;
            scanner.IncludePragmas = oldIncludePragmas;
            scanner.IncludeWhitespaces = oldIncludeWhitespaces;

            return result;
        }

        /// <summary>
        /// Takes the tokens from a scanner.
        /// </summary>
        /// <param name="scanner">The scanner. </param>
        /// <exception cref="ArgumentNullException">Thrown when the scanner is null. </exception>
        /// <returns>IEnumerable of all tokens which scanner can provide. </returns>
        public static IEnumerable<IToken> TakeTokens(this IScanner scanner)
        {
            if (scanner == null)
            {
                throw new ArgumentNullException("scanner");
            }

            // token keeps its last value after the loop, which is the token returned with
            // EndOfInput.
            IToken token;
            // The loop stops on EndOfInput, so the end token is not yielded inside the loop.
            while (scanner.GetNext(out token) != TokenType.EndOfInput)
            {
                yield return token;
            }

            // Yields the end-of-input token as the final element when the scanner returned one, so
            // a consumer sees the terminator too.
            if (token != null)
            {
                yield return token;
            }
        }
    }
}
