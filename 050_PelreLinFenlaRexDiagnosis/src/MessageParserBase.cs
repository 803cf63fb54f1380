/*
 * Base for regex-driven parsers: a subclass supplies a category substring, a pattern and the
 * capture group that holds the error ID. Match returns MatchValue when the diagnosis category
 * contains that substring. TryParse runs the pattern over the raw message and reads the group
 * through TryGetGroupValue, whose hex conversion the derived parsers reuse.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.Diagnosis
{
    internal abstract class MessageParserBase : IDiagnosisMessageParser
    {
        protected abstract string Pattern { get; }
        protected abstract string Category { get; }
        protected abstract int ErrorGroupId { get; }

        /// <summary>
        /// The default score is 10. The manager keeps the highest score, so subclasses raise this
        /// to win over more general categories.
        /// </summary>
        protected virtual int MatchValue
        {
            get { return 10; }
        }

        public virtual int Match(IDiagnosis diagnosis)
        {
            if (diagnosis == null)
            {
                return -1;
            }
            if (diagnosis.Category.Contains(Category))
            {
                return MatchValue;
            }
            return -1;
        }
        public virtual bool TryParse(IDiagnosis diagnosis, out long errorId)
        {
            errorId = -1;
            if (diagnosis == null || string.IsNullOrEmpty(diagnosis.RawMessage))
            {
                return false;
            }

            var regex = new Regex(Pattern);
            Match match = regex.Match(diagnosis.RawMessage);

            if (match == null || !match.Success)
            {
                return false;
            }
            if (!this.TryGetGroupValue(match, ErrorGroupId, out errorId))
            {
                return false;
            }
            return true;
        }

        protected bool TryGetGroupValue(Match match, int groupId, out long groupValue)
        {
            groupValue = -1;
            // The Groups.Count check rejects a group number beyond the pattern. Success is false
            // for an optional group that took no part in the match.
            if (match == null || match.Groups.Count <= groupId || !match.Groups[groupId].Success)
            {
                return false;
            }

            // The digits are read as hex with no prefix, so "2024" becomes 8228. More than 16 hex
            // digits overflow and return false.
            if (!long.TryParse(match.Groups[groupId].Value, System.Globalization.NumberStyles.HexNumber, null, out groupValue))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Default for parsers whose messages carry no slot: callers get an empty string and false.
        /// </summary>
        public virtual bool TryGetSlotIndex(IDiagnosis diagnosis, out string slotIndex)
        {
            slotIndex = string.Empty;
            return false;
        }
    }
}
