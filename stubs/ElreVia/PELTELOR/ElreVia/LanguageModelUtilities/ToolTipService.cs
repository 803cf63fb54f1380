// Stand-in of the host (IDE core) tool tip service: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>
    /// Plain conversion of reStructuredText documentation comments: directive lines (".. x::") are dropped, roles
    /// (":role:`text`") and inline markup (``literal``, *emphasis*, **strong**) keep only their text, lines are trimmed.
    /// </summary>
    [TypeGuid("{5B0F1C2E-7A4D-4E61-9C3B-2D8E6F1A0B47}")]
    public class ToolTipService : IToolTipService2
    {
        static readonly Regex Role = new Regex(@":[A-Za-z0-9_\-]+:`([^`]*)`");
        static readonly Regex Literal = new Regex(@"``([^`]*)``|`([^`]*)`");
        static readonly Regex Emphasis = new Regex(@"\*\*([^*]+)\*\*|\*([^*]+)\*");

        ToolTipCommentSizeCallback _commentSize;

        /// <summary>"Name : TYPE" (the POU's name before a variable of a POU), then the comment on the next line.</summary>
        public string CreateSymbolInfoToolTip(PELTELOR.ElreVia.Core.LanguageModel.IPreCompileContext pcc, PELTELOR.ElreVia.Core.LanguageModel.ISignature signature, PELTELOR.ElreVia.Core.LanguageModel.IVariable variable)
        {
            if (variable == null)
                return signature?.Name ?? string.Empty;
            string stText = (signature != null ? signature.Name + "." : string.Empty) + variable.Name + " : " + variable.Type;
            string stComment = variable.Comment;
            if (string.IsNullOrEmpty(stComment))
                return stText;
            int nMax = _commentSize != null ? _commentSize() : int.MaxValue;
            if (nMax >= 0 && stComment.Length > nMax)
                stComment = stComment.Substring(0, nMax) + "...";
            return stText + "\r\n" + stComment;
        }

        /// <summary>"expression = value".</summary>
        public string CreateWatchBoxToolTip(PELTELOR.ElreVia.Core.Online.IOnlineVarRef onlineVarRef, PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef, string stShortenedValueString)
        {
            string stExpression = varRef?.WatchExpression?.ToString();
            return string.IsNullOrEmpty(stExpression) ? stShortenedValueString : stExpression + " = " + stShortenedValueString;
        }

        public void SetToolTipCommentSizeCallback(ToolTipCommentSizeCallback callback)
        {
            _commentSize = callback;
        }

        public string ConvertReStructuredTextDocuCommentToPlainText(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var lines = new List<string>();
            foreach (string raw in text.Replace("\r\n", "\n").Split('\n'))
            {
                string line = raw.Trim();
                if (line.StartsWith("..", StringComparison.Ordinal))
                    continue;
                line = Role.Replace(line, "$1");
                line = Literal.Replace(line, m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
                line = Emphasis.Replace(line, m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
                lines.Add(line);
            }
            return string.Join(Environment.NewLine, lines).Trim();
        }
    }
}
