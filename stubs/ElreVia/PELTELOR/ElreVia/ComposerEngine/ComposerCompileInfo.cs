// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ComposerCompileInfo: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// The declarations of the open projects as the composer sees them: the stand-in's precompiled model of each project
    /// (its POUs, interfaces and global variable lists, read once per instance: a buffered compile information). Names are
    /// found without their namespace (the stand-in has no library namespaces); inheritance (EXTENDS, IMPLEMENTS) is read
    /// from the declarations' headers.
    /// </summary>
    [TypeGuid("{E3A86C15-2B7D-4F09-9C41-6D58B0E27A93}")]
    public class ComposerCompileInfo : ICompileInfo5
    {
        static int s_nNextId = 1000000;

        readonly Dictionary<int, PreCompileContext> _contexts = new Dictionary<int, PreCompileContext>();

        internal PreCompileContext Context(int nProj)
        {
            PreCompileContext context;
            if (!_contexts.TryGetValue(nProj, out context))
            {
                int nId = s_nNextId;
                context = PreCompileContext.Build(SystemInstances.ObjectMgr, nProj, Guid.Empty, ref nId);
                s_nNextId = nId;
                _contexts.Add(nProj, context);
            }
            return context;
        }

        static string LastComponent(string stName)
        {
            int n = stName.LastIndexOf('.');
            return n < 0 ? stName : stName.Substring(n + 1);
        }

        /// <summary>Found in the project first, then in the other open projects (the libraries).</summary>
        public IDecl FindDeclaration(int nProj, Guid gdObject, string stName)
        {
            if (string.IsNullOrEmpty(stName))
                return null;
            string stShort = LastComponent(stName);
            IEnumerable<int> projects = new[] { nProj }.Concat(SystemInstances.Engine.Projects.Projects.Select(p => p.Handle).Where(h => h != nProj));
            foreach (int nHandle in projects)
            {
                if (!SystemInstances.ObjectMgr.ExistsProject(nHandle))
                    continue;
                PreCompileContext context = Context(nHandle);
                PrecompileSignature signature = context.FindSignatureByName(stShort);
                if (signature != null)
                    return new Decl(signature, context);
            }
            return null;
        }

        public bool ImplementsInterface(IDecl fb, IDecl itf)
        {
            var decl = fb as Decl;
            if (decl == null || itf == null)
                return false;
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var todo = new Queue<Decl>(new[] { decl });
            while (todo.Count > 0)
            {
                Decl current = todo.Dequeue();
                if (!seen.Add(current.Name))
                    continue;
                if (current != decl && string.Equals(current.Name, LastComponent(itf.Name), StringComparison.OrdinalIgnoreCase)
                    && current.Signature.POUType == Operator.KInterfaceDecl)
                    return true;
                foreach (string stBase in Header(current, "EXTENDS").Concat(Header(current, "IMPLEMENTS")))
                {
                    if (string.Equals(LastComponent(stBase), LastComponent(itf.Name), StringComparison.OrdinalIgnoreCase))
                        return true;
                    var baseDecl = FindDeclaration(current.Context.ProjectHandle, current.Signature.ObjectGuid, stBase) as Decl;
                    if (baseDecl != null)
                        todo.Enqueue(baseDecl);
                }
            }
            return false;
        }

        /// <summary>The names name the same type: equal without their namespaces (the stand-in has none), ignoring case.</summary>
        public bool TypesEqual(int nProj1, string stType1, int nProj2, string stType2)
        {
            if (stType1 == null || stType2 == null)
                return stType1 == stType2;
            return string.Equals(LastComponent(stType1.Trim()), LastComponent(stType2.Trim()), StringComparison.OrdinalIgnoreCase);
        }

        public bool ImplementsInterface(IDecl3 fb, IDecl itf, Guid gdApp)
        {
            return ImplementsInterface((IDecl)fb, itf);
        }

        /// <summary>The names after the keyword (EXTENDS, IMPLEMENTS) in the declaration's header.</summary>
        static IEnumerable<string> Header(Decl decl, string stKeyword)
        {
            List<MToken> tokens = MTokenizer.Read(decl.Signature.Declaration.Text, new List<string>());
            int i = 0;
            while (i < tokens.Count && !(tokens[i] is MTokenId && string.Equals(tokens[i].Text, stKeyword, StringComparison.OrdinalIgnoreCase)))
            {
                if (tokens[i] is MTokenId && tokens[i].Text.StartsWith("VAR", StringComparison.OrdinalIgnoreCase))
                    yield break;
                i++;
            }
            for (i++; i < tokens.Count; i++)
            {
                string stName = tokens[i].Text;
                while (i + 2 < tokens.Count && tokens[i + 1].Text == "." && tokens[i + 2] is MTokenId)
                {
                    stName += "." + tokens[i + 2].Text;
                    i += 2;
                }
                if (!(tokens[i] is MTokenId))
                    yield break;
                yield return stName;
                if (i + 1 >= tokens.Count || tokens[i + 1].Text != ",")
                    yield break;
                i++;
            }
        }


        /// <summary>Whether the function block is the other one or extends it (through EXTENDS, read from the headers).</summary>
        public bool ImplementsFB(IDecl fb, IDecl baseFb)
        {
            var decl = fb as Decl;
            if (decl == null || baseFb == null)
                return false;
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (Decl current = decl; current != null && seen.Add(current.Name);)
            {
                if (string.Equals(current.Name, LastComponent(baseFb.Name), StringComparison.OrdinalIgnoreCase))
                    return true;
                string stBase = Header(current, "EXTENDS").FirstOrDefault();
                current = stBase == null ? null : FindDeclaration(current.Context.ProjectHandle, current.Signature.ObjectGuid, stBase) as Decl;
            }
            return false;
        }

        static readonly HashSet<string> s_primitiveTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "BOOL", "BIT", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "USINT", "INT", "UINT", "DINT", "UDINT", "LINT", "ULINT",
            "REAL", "LREAL", "STRING", "WSTRING", "TIME", "LTIME", "DATE", "TIME_OF_DAY", "TOD", "DATE_AND_TIME", "DT",
        };

        /// <summary>An elementary type (a STRING of a length too).</summary>
        public bool IsPrimitiveType(string stType)
        {
            if (string.IsNullOrWhiteSpace(stType))
                return false;
            string stName = stType.Trim();
            int nParen = stName.IndexOfAny(new[] { '(', '[' });
            return s_primitiveTypes.Contains(nParen < 0 ? stName : stName.Substring(0, nParen).Trim());
        }

        /// <summary>The stand-in's precompiled model holds no data types: no type is an enumeration.</summary>
        public bool IsEnumType(IDecl scope, string stType)
        {
            return false;
        }

        /// <summary>No enumeration is known (see <see cref="IsEnumType"/>): none.</summary>
        public IEnumerable<string> EnumConstants(IDecl scope, string stType)
        {
            return new string[0];
        }

        /// <summary>
        /// Whether the text is a literal of the elementary type: TRUE/FALSE for BOOL, a whole number in the type's range for
        /// the integer types, a number for REAL/LREAL, a quoted text for the strings, a typed literal (T#, D#, ...) for the
        /// others. A type that is no elementary type takes any constant expression.
        /// </summary>
        public bool IsValidLiteral(IDecl scope, string stLiteral, string stType)
        {
            if (string.IsNullOrWhiteSpace(stLiteral))
                return false;
            string stValue = stLiteral.Trim();
            string stName = (stType ?? string.Empty).Trim().ToUpperInvariant();
            int nParen = stName.IndexOfAny(new[] { '(', '[' });
            if (nParen >= 0)
                stName = stName.Substring(0, nParen).Trim();
            object value = FromConstantExpression(scope, stValue);
            switch (stName)
            {
                case "BOOL":
                case "BIT":
                    return value is bool;
                case "SINT": return InRange(value, sbyte.MinValue, sbyte.MaxValue);
                case "USINT": case "BYTE": return InRange(value, 0, byte.MaxValue);
                case "INT": return InRange(value, short.MinValue, short.MaxValue);
                case "UINT": case "WORD": return InRange(value, 0, ushort.MaxValue);
                case "DINT": return InRange(value, int.MinValue, int.MaxValue);
                case "UDINT": case "DWORD": return InRange(value, 0, uint.MaxValue);
                case "LINT": case "ULINT": case "LWORD": return value is long;
                case "REAL":
                case "LREAL":
                    return value is long || value is double;
                case "STRING":
                case "WSTRING":
                    return value is string;
                case "TIME": case "LTIME": case "DATE": case "TIME_OF_DAY": case "TOD": case "DATE_AND_TIME": case "DT":
                    return stValue.IndexOf('#') > 0;
                default:
                    return !IsPrimitiveType(stName) && (value != null || System.Text.RegularExpressions.Regex.IsMatch(stValue, @"^[A-Za-z_][A-Za-z0-9_.#]*$"));
            }
        }

        static bool InRange(object value, long nMin, long nMax)
        {
            return value is long && (long)value >= nMin && (long)value <= nMax;
        }
        /// <summary>The value of a constant expression of literals (long, double, bool or string); null when it is no constant.</summary>
        public object FromConstantExpression(IDecl scope, string stExpression)
        {
            if (string.IsNullOrWhiteSpace(stExpression))
                return null;
            ILanguageModelManager lmm = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            IExpression expression;
            try
            {
                expression = ((IParser2)lmm.CreateParser(lmm.CreateScanner(stExpression, false, false, false, false))).ParseExpression();
            }
            catch (Exception)
            {
                return null;
            }
            ILiteralValue value = expression == null ? null : expression.Literal(null);
            if (value == null)
                return null;
            switch (value.KindOf)
            {
                case KindOfLiteral.LT_BOOL: return value.Bool;
                case KindOfLiteral.LT_SIGNED_INT: return value.SignedLong;
                case KindOfLiteral.LT_UNSIGNED_INT: return unchecked((long)value.UnsignedLong);
                case KindOfLiteral.LT_FLOAT: return value.Float;
                default: return value.String;
            }
        }
    }
}
