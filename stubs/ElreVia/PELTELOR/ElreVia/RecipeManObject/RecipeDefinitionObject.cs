// Stand-in of the host (IDE core) type RecipeDefinitionObject: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.RecipeManObject
{
    /// <summary>A recipe definition: the variables (with their types) whose values its recipes hold.</summary>
    public class RecipeDefinitionObject
    {
        readonly List<string> _variableNames = new List<string>();

        public IList<string> VariableNames
        {
            get { return _variableNames; }
        }

        /// <summary>Adds a variable of the type; an array of a user-defined type is refused.</summary>
        public void AddVariable(string stVariableName, string stType)
        {
            new LanguageModelHelper().CheckForArrayOfUserdefType(stType);
            _variableNames.Add(stVariableName);
        }

        class LanguageModelHelper
        {
            static readonly Regex ARRAY_OF = new Regex(@"^\s*ARRAY\s*\[.*\]\s*OF\s+(?<type>\w+)\s*$", RegexOptions.IgnoreCase);

            static readonly HashSet<string> ELEMENTARY_TYPES = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
            {
                "BOOL", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "USINT", "INT", "UINT", "DINT", "UDINT", "LINT", "ULINT",
                "REAL", "LREAL", "STRING", "WSTRING", "TIME", "LTIME", "DATE", "TIME_OF_DAY", "TOD", "DATE_AND_TIME", "DT"
            };

            /// <summary>Throws when the type is an array whose element type is not elementary.</summary>
            internal void CheckForArrayOfUserdefType(string stType)
            {
                Match match = ARRAY_OF.Match(stType ?? string.Empty);
                if (match.Success && !ELEMENTARY_TYPES.Contains(match.Groups["type"].Value))
                    throw new NotSupportedException("Arrays of user-defined types are not supported in recipe definitions: " + stType);
            }
        }
    }
}
