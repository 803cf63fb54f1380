// Stand-in of the host (IDE core): the reader of declared type texts of the stand-in's precompiler; not the real host.
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Reads the type of a declaration as written (INT, STRING(20), ARRAY [0..3] OF REAL, POINTER TO INT, REFERENCE TO
    /// INT, INT (0..10), a user type's name) into the stand-in's type objects. Sizes follow the host's plain layout:
    /// a STRING(n) takes n+1 bytes (n = 80 when none is given), a WSTRING(n) 2(n+1), an array its elements, a pointer or
    /// a reference 8 bytes; a user type's size is that of its variables when the context knows it.
    /// </summary>
    internal static class DeclaredTypes
    {
        static readonly Regex ARRAY = new Regex(@"^ARRAY\s*\[(?<dims>.*?)\]\s*OF\s+(?<base>.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex STRING = new Regex(@"^(?<kind>W?STRING)\s*(?:[\(\[]\s*(?<len>.+?)\s*[\)\]])?$", RegexOptions.IgnoreCase);
        static readonly Regex TO = new Regex(@"^(?<kind>POINTER|REFERENCE)\s+TO\s+(?<base>.+)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex SUBRANGE = new Regex(@"^(?<base>\w+)\s*\((?<lower>.+?)\.\.(?<upper>.+)\)$");

        /// <summary>The type the text declares (a user type when it is none of the others).</summary>
        public static ICompiledType Parse(string stType)
        {
            string stText = (stType ?? string.Empty).Trim();
            TypeClass typeClass;
            if (TypeNames.TryGetClass(stText, out typeClass) && !TypeNames.IsString(typeClass))
                return new CompiledType(typeClass);
            Match match = STRING.Match(stText);
            if (match.Success)
            {
                bool bWide = match.Groups["kind"].Value.Length == "WSTRING".Length;
                IExpression length = match.Groups["len"].Success ? Expression(match.Groups["len"].Value) : null;
                return new StringType(bWide, length);
            }
            match = ARRAY.Match(stText);
            if (match.Success)
            {
                string[] dims = match.Groups["dims"].Value.Split(',');
                var dimensions = new ArrayDimension[dims.Length];
                for (int i = 0; i < dims.Length; i++)
                {
                    int nRange = dims[i].IndexOf("..", StringComparison.Ordinal);
                    dimensions[i] = nRange < 0
                        ? new ArrayDimension(Expression("0"), Expression(dims[i]))
                        : new ArrayDimension(Expression(dims[i].Substring(0, nRange)), Expression(dims[i].Substring(nRange + 2)));
                }
                return new ArrayType(dimensions, Parse(match.Groups["base"].Value), stText);
            }
            match = TO.Match(stText);
            if (match.Success)
                return new PointerType(string.Equals(match.Groups["kind"].Value, "REFERENCE", StringComparison.OrdinalIgnoreCase), Parse(match.Groups["base"].Value), stText);
            match = SUBRANGE.Match(stText);
            if (match.Success && TypeNames.TryGetClass(match.Groups["base"].Value, out typeClass))
                return new SubrangeType(new CompiledType(typeClass), stText);
            return new UserdefType(stText);
        }

        /// <summary>The expression of a text (a bound, a length).</summary>
        internal static IExpression Expression(string stText)
        {
            return new Parser(new Scanner(stText.Trim())).ParseExpression();
        }

        /// <summary>The constant integer value of an expression, else null.</summary>
        internal static long? Value(IExpression expression)
        {
            ILiteralValue value = expression == null ? null : expression.Literal((IScope)null);
            if (value == null)
                return null;
            return value.KindOf == KindOfLiteral.LT_UNSIGNED_INT ? (long)value.UnsignedLong : value.SignedLong;
        }
    }
}
