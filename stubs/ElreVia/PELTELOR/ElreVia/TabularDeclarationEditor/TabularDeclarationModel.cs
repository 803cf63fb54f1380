// Stand-in of the host (IDE core) type TabularDeclarationModel: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
    /// <summary>The rows of the table declaration editor: the declared variables (name and type) of a declaration text.</summary>
    public class TabularDeclarationModel
    {
        static readonly Regex DECLARATION = new Regex(@"^(?<name>\w+)\s*:\s*(?<type>[^:;]+?)\s*(:=[^;]*)?;\s*(//.*|\(\*.*\*\))?$");
        static readonly Regex SECTION = new Regex(@"^(PROGRAM|FUNCTION_BLOCK|FUNCTION|METHOD|VAR\w*|END_VAR)\b", RegexOptions.IgnoreCase);

        readonly List<Tuple<string, string>> _variables = new List<Tuple<string, string>>();

        public IList<Tuple<string, string>> Variables
        {
            get { return _variables.AsReadOnly(); }
        }

        /// <summary>
        /// Reads the declarations of the text into the rows. A line that is neither a section keyword, a comment nor a
        /// declaration gives a FormatException (such text can't be shown as a table).
        /// </summary>
        public bool ReadText(ITextDocument text, ref string stMessage)
        {
            _variables.Clear();
            string[] lines = text.Text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                string stLine = lines[i].Trim();
                if (stLine.Length == 0 || stLine.StartsWith("//", StringComparison.Ordinal) || SECTION.IsMatch(stLine))
                    continue;
                Match match = DECLARATION.Match(stLine);
                if (!match.Success)
                    throw new FormatException("Line " + (i + 1) + " is no declaration: " + stLine);
                _variables.Add(Tuple.Create(match.Groups["name"].Value, match.Groups["type"].Value));
            }
            return true;
        }
    }
}
