/*
 * Builds the text of an instance path ending at a given token by walking tokens with
 * TokenMarker.GetNextToken and inserting each token's text at the front of a buffer. Before each
 * token the stop flag is set, and the reader chosen by the token's id clears it to let the scan go
 * on. The loop ends at the first token that leaves the flag set, unless the bracket counters keep
 * the scan going. The operator reader copies parenthesised groups as a whole. The buffer,
 * counters, flag and current token live in fields reset at the start of each scan, so scans on one
 * instance must not overlap.
 */
using System;
using System.Diagnostics;
using System.Text;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.IECTextEditor
{
    internal class ReverseInstancePathScanner
    {
        private readonly TokenMarker _tokenMarker;

        private StringBuilder _stbInstancePath;
        /// <summary>
        /// Counts of ']' and '&gt;' not yet matched by '[' or '&lt;'. While the bracket count is
        /// above zero a stop is ignored; for '&gt;' a stop is ignored only while the count is
        /// exactly 1.
        /// </summary>
        private int _nArrayCloseCount;
        private int _nGenericArrayCloseCount;
        private bool _breakScanning;
        private SynEdControl _synEdControl;

        private Token _tokenCurrent;

        public ReverseInstancePathScanner(TokenMarker tokenMarker)
        {
            _tokenMarker = tokenMarker;
        }

        /// <summary>
        /// Any exception is traced and turned into an empty string; a null start token still gives
        /// null.
        /// </summary>
        public string GetInstancePathAtPosition(SynEdControl syned, bool isDeclPart, Token tokenCurrent, int nLineCurrent)
        {
            try
            {
                return GetInstancePathAtPositionUnsafe(syned, isDeclPart, tokenCurrent, nLineCurrent);
            }
            catch (Exception e)
            {
                Trace.TraceError("Exception occurred in method GetInstancePathAtPosition: " + e.Message);
                Trace.TraceError(e.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Gives null without a start token, an empty string when a parenthesised group runs out of
        /// tokens, and otherwise the collected path.
        /// </summary>
        public string GetInstancePathAtPositionUnsafe(SynEdControl syned, bool isDeclPart, Token tokenCurrent, int nLineCurrent)
        {
            _tokenCurrent = tokenCurrent;
            if (_tokenCurrent == null)
            {
                return null;
            }

            _stbInstancePath = new StringBuilder();
            _nArrayCloseCount = 0;
            _nGenericArrayCloseCount = 0;

            // At most 50 loop passes; tokens consumed inside a reader, such as those of a
            // parenthesised group, don't count toward this limit.
            for (int i = 0; _tokenCurrent != null && i < 50; i++)
            {
                _synEdControl = syned;
                string stTokenText = TokenMarker.GetTokenText(_synEdControl, nLineCurrent, _tokenCurrent);
                _breakScanning = true;

                Token tokenBeforeRead = _tokenCurrent;
                if (!ReadToken(isDeclPart, nLineCurrent, stTokenText))
                {
                    return string.Empty;
                }

                // The stop test comes before the insert, so the stopping token is not part of the
                // path. From ']' in arr[i + 1], the tokens 1, + and i are kept whatever they set,
                // since the count stays 1 until '[' brings it back to 0.
                if (_breakScanning && _nArrayCloseCount <= 0 && _nGenericArrayCloseCount != 1)
                {
                    break;
                }

                // A reader that already moved to another token has handled this one itself.
                if (_tokenCurrent != tokenBeforeRead)
                {
                    continue;
                }

                _stbInstancePath.Insert(0, stTokenText);

                Token nextToken = _tokenMarker.GetNextToken(_synEdControl, _tokenCurrent, ref nLineCurrent, false);
                // The scan also stops when the inserted token and the next one both have id 22, so
                // two such tokens in a row are never joined.
                if (nextToken == null || _tokenCurrent.Id == 22 && nextToken.Id == 22)
                {
                    break;
                }

                _tokenCurrent = nextToken;
            }

            return _stbInstancePath.ToString();
        }

        /// <summary>
        /// Returns false only when a parenthesised part cannot be closed. Comments and a
        /// declaration-part ":=" are handled before the id switch. Those two readers advance the
        /// current token; only the ":=" reader clears the stop flag.
        /// </summary>
        private bool ReadToken(bool isDeclPart, int nLineCurrent, string stTokenText)
        {
            if (ReadComment(nLineCurrent))
            {
                return true;
            }

            if (ReadInitialisationAssignment(isDeclPart, nLineCurrent, stTokenText))
            {
                return true;
            }

            // Id 22 always keeps the scan going, ids 23 and 24 go to the operator and keyword
            // readers, and any other id stops it.
            switch (_tokenCurrent.Id)
            {
                case 22:
                    _breakScanning = false;
                    break;
                case 23:
                    if (!ReadOperator(nLineCurrent, stTokenText))
                    {
                        return false;
                    }

                    break;
                case 24:
                    ReadKeyword(stTokenText);
                    break;
                default:
                    _breakScanning = true;
                    break;
            }

            return true;
        }

        /// <summary>
        /// THIS, SUPER and __SYSTEM, in any letter case, let the scan continue; any other keyword
        /// stops it.
        /// </summary>
        private void ReadKeyword(string stTokenText)
        {
            switch (stTokenText.ToUpperInvariant())
            {
                case "THIS":
                case "SUPER":
                    _breakScanning = false;
                    break;
                case "__SYSTEM":
                    _breakScanning = false;
                    break;
                default:
                    _breakScanning = true;
                    break;
            }
        }

        private bool ReadOperator(int nLineCurrent, string stTokenText)
        {
            switch (stTokenText.ToUpperInvariant())
            {
                case ".":
                case "^":
                case "__SYSTEM":
                    _breakScanning = false;
                    break;
                // Inserts the closing parenthesis and then every token back to the next '(' one by
                // one, so the group keeps its order, then moves one token past '('. Because the
                // current token has changed, the main loop skips its own insert and advance.
                case ")":
                    {
                        _stbInstancePath.Insert(0, ")");
                        _tokenCurrent = _tokenMarker.GetNextToken(_synEdControl, _tokenCurrent, ref nLineCurrent, false);
                        if (_tokenCurrent == null)
                        {
                            return false;
                        }

                        string stParenthesisTokenText = TokenMarker.GetTokenText(_synEdControl, nLineCurrent, _tokenCurrent);
                        while (stParenthesisTokenText != "(")
                        {
                            _stbInstancePath.Insert(0, stParenthesisTokenText);

                            _tokenCurrent = _tokenMarker.GetNextToken(_synEdControl, _tokenCurrent, ref nLineCurrent, false);
                            if (_tokenCurrent == null)
                            {
                                return false;
                            }

                            stParenthesisTokenText = TokenMarker.GetTokenText(_synEdControl, nLineCurrent, _tokenCurrent);
                        }

                        _stbInstancePath.Insert(0, "(");
                        _breakScanning = false;
                        _tokenCurrent = _tokenMarker.GetNextToken(_synEdControl, _tokenCurrent, ref nLineCurrent, false);
                        break;
                    }
                case "]":
                    _nArrayCloseCount++;
                    _breakScanning = false;
                    break;
                // A '[' with no pending ']' stops the scan; the '<' case works the same way with
                // its own counter.
                case "[":
                    if (_nArrayCloseCount == 0)
                    {
                        _breakScanning = true;
                    }
                    else
                    {
                        _nArrayCloseCount--;
                        _breakScanning = false;
                    }

                    break;
                case ">":
                    _nGenericArrayCloseCount++;
                    _breakScanning = false;
                    break;
                case "<":
                    if (_nGenericArrayCloseCount == 0)
                    {
                        _breakScanning = true;
                    }
                    else
                    {
                        _nGenericArrayCloseCount--;
                        _breakScanning = false;
                    }

                    break;
                default:
                    _breakScanning = true;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Applies only in the declaration part, on a ':=' token with id 23 met before anything was
        /// collected: the token is skipped and the scan continues from the following token.
        /// </summary>
        private bool ReadInitialisationAssignment(bool isDeclPart, int nLineCurrent, string stTokenText)
        {
            if (isDeclPart && _tokenCurrent.Id == 23 && stTokenText == ":=" && _stbInstancePath.Length == 0)
            {
                // skip initialisation of variable expression
                _tokenCurrent = _tokenMarker.GetNextToken(_synEdControl, _tokenCurrent, ref nLineCurrent, false);
                _breakScanning = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Skips a token with one of these ids without inserting it but leaves the stop flag set,
        /// so outside brackets the scan ends there, while inside them it moves on.
        /// </summary>
        private bool ReadComment(int nLineCurrent)
        {
            if (_tokenCurrent.Id == 19 || _tokenCurrent.Id == 20 || _tokenCurrent.Id == 25 || _tokenCurrent.Id == 253 || _tokenCurrent.Id == 254)
            {
                _tokenCurrent = _tokenMarker.GetNextToken(_synEdControl, _tokenCurrent, ref nLineCurrent, false);
                return true;
            }

            return false;
        }
    }
}
