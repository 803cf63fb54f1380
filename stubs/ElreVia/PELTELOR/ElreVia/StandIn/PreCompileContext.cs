// Stand-in of the host (IDE core): the precompile context of the stand-in's plain precompiler; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The precompiled model of the POUs of a project (<see cref="LanguageModelManager.Precompile"/>): for each
    /// POU (and interface, and method below a POU) with a textual declaration, its signature with the variables of its
    /// VAR sections; the global variable lists too (also apart: <see cref="GVLSignatures"/>). Nothing is typified.
    /// </summary>
    internal class PreCompileContext : IPreCompileContext12, IPreCompileContext7, IPreCompileContext4, IPreCompileContext9, ICompileContextCommon, PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._IPreCompileContext
    {
        readonly List<PrecompileSignature> _signatures = new List<PrecompileSignature>();
        readonly List<PrecompileSignature> _gvlSignatures = new List<PrecompileSignature>();

        PreCompileContext(int nProjectHandle, Guid applicationGuid)
        {
            ProjectHandle = nProjectHandle;
            ApplicationGuid = applicationGuid;
        }

        public int ProjectHandle { get; }

        public Guid ApplicationGuid { get; }

        internal IEnumerable<PrecompileSignature> Signatures
        {
            get { return _signatures; }
        }

        /// <summary>Reads the declarations of the POUs of the project; the numbers of signatures and variables start at <paramref name="nNextId"/>.</summary>
        internal static PreCompileContext Build(IObjectManager objectManager, int nProjectHandle, Guid applicationGuid, ref int nNextId)
        {
            var context = new PreCompileContext(nProjectHandle, applicationGuid);
            foreach (Guid objectGuid in objectManager.GetAllObjects(nProjectHandle))
            {
                IMetaObject metaObject = objectManager.GetObjectToRead(nProjectHandle, objectGuid);
                var gvl = metaObject == null ? null : metaObject.Object as GVLObject.IGVLObject;
                var gvlDeclaration = gvl == null ? null : gvl.Interface as ITextVarDeclObject;
                if (gvlDeclaration != null)
                {
                    // a global variable list: a signature of its name with the variables of its VAR_GLOBAL sections
                    var gvlSignature = new PrecompileSignature(nNextId++, metaObject.Name, Operator.GVL, 0, metaObject, gvlDeclaration.TextDocument, null);
                    string stGvlText = gvlDeclaration.TextDocument.Text;
                    List<SourceToken> gvlAll = SourceToken.Read(stGvlText, true);
                    ReadSections(gvlSignature, stGvlText, gvlAll, gvlAll.Where(t => !t.IsComment).ToList(), 0, ref nNextId);
                    context._gvlSignatures.Add(gvlSignature);
                    continue;
                }
                var pou = metaObject == null ? null : metaObject.Object as IPOUObject;
                var method = metaObject == null ? null : metaObject.Object as MethodObject.IPOUMethodObject;
                var declaration = (pou != null ? pou.Interface : method != null ? method.Interface : null) as ITextVarDeclObject;
                if (declaration == null)
                    continue;
                var implementation = (pou != null ? pou.Implementation : method.Implementation) as ISTImplementationObject;
                PrecompileSignature signature = ReadDeclaration(metaObject, declaration.TextDocument, implementation == null ? null : implementation.TextDocument, ref nNextId);
                if (signature != null)
                    context._signatures.Add(signature);
            }
            return context;
        }

        static PrecompileSignature ReadDeclaration(IMetaObject metaObject, ITextDocument declaration, ITextDocument implementation, ref int nNextId)
        {
            string stText = declaration.Text;
            List<SourceToken> all = SourceToken.Read(stText, true);
            List<SourceToken> code = all.Where(t => !t.IsComment).ToList();
            if (code.Count < 2 || code[1].Type != TokenType.Identifier)
                return null;
            Operator pouType;
            if (code[0].Is("PROGRAM"))
                pouType = Operator.PROGRAM;
            else if (code[0].Is("FUNCTION_BLOCK"))
                pouType = Operator.FB;
            else if (code[0].Is("FUNCTION"))
                pouType = Operator.FUNCTION;
            else if (code[0].Is("INTERFACE"))
                pouType = Operator.KInterfaceDecl;
            else if (code[0].Is("METHOD"))
                pouType = Operator.METHOD;
            else
                return null;
            var signature = new PrecompileSignature(nNextId++, code[1].Text, pouType, code[1].Offset, metaObject, declaration, implementation);
            int i = 2;
            if ((pouType == Operator.FUNCTION || pouType == Operator.METHOD) && i + 1 < code.Count && code[i].Is(":"))
            {
                // the return value: an output with the function's name
                signature.Variables.Add(new PrecompileVariable(nNextId++, code[1].Text, VarFlag.Output | VarFlag.Return | VarFlag.PouLocal, code[i + 1].Text, null, null, code[1].Offset));
                i += 2;
            }
            ReadSections(signature, stText, all, code, i, ref nNextId);
            return signature;
        }

        /// <summary>Reads the variables of the VAR sections from the token on.</summary>
        internal static void ReadSections(PrecompileSignature signature, string stText, List<SourceToken> all, List<SourceToken> code, int i, ref int nNextId)
        {
            VarFlag section = 0;
            bool bInSection = false;
            while (i < code.Count)
            {
                SourceToken token = code[i];
                if (!bInSection)
                {
                    i++;
                    if (token.Text.StartsWith("VAR", StringComparison.OrdinalIgnoreCase))
                    {
                        bInSection = true;
                        section = SectionFlags(token.Text);
                        for (; i < code.Count && (code[i].Is("CONSTANT") || code[i].Is("RETAIN") || code[i].Is("PERSISTENT")); i++)
                            section |= code[i].Is("CONSTANT") ? VarFlag.Constant : code[i].Is("RETAIN") ? VarFlag.Retain : VarFlag.Persistent;
                    }
                    continue;
                }
                if (token.Is("END_VAR"))
                {
                    bInSection = false;
                    i++;
                    continue;
                }
                i = ReadVariables(signature, stText, all, code, i, section, ref nNextId);
            }
        }

        static VarFlag SectionFlags(string stKeyword)
        {
            switch (stKeyword.ToUpperInvariant())
            {
                case "VAR_INPUT": return VarFlag.Input;
                case "VAR_OUTPUT": return VarFlag.Output | VarFlag.OutOrInOut;
                case "VAR_IN_OUT": return VarFlag.InOut | VarFlag.OutOrInOut;
                case "VAR_TEMP": return VarFlag.Temp | VarFlag.Local;
                case "VAR_STAT": return VarFlag.Static | VarFlag.Local;
                case "VAR_GLOBAL": return VarFlag.Global;
                default: return VarFlag.Var | VarFlag.Local;
            }
        }

        /// <summary>Reads one declaration (names [AT address] : type [:= initial];) at the token; gives the token after it.</summary>
        static int ReadVariables(PrecompileSignature signature, string stText, List<SourceToken> all, List<SourceToken> code, int i, VarFlag section, ref int nNextId)
        {
            var names = new List<SourceToken>();
            while (i < code.Count && code[i].Type == TokenType.Identifier)
            {
                names.Add(code[i++]);
                if (i < code.Count && code[i].Is(","))
                    i++;
                else
                    break;
            }
            string stAddress = null;
            if (i + 1 < code.Count && code[i].Is("AT"))
            {
                stAddress = code[i + 1].Text;
                i += 2;
            }
            if (names.Count == 0 || i >= code.Count || !code[i].Is(":"))
            {
                // not a declaration: skip to the end of the statement
                while (i < code.Count && !code[i].Is(";") && !code[i].Is("END_VAR"))
                    i++;
                return i < code.Count && code[i].Is(";") ? i + 1 : i;
            }
            int nTypeStart = ++i;
            while (i < code.Count && !code[i].Is(":=") && !code[i].Is(";") && !code[i].Is("END_VAR"))
                i++;
            string stType = nTypeStart < i ? stText.Substring(code[nTypeStart].Offset, code[i - 1].Offset + code[i - 1].Text.Length - code[nTypeStart].Offset) : string.Empty;
            int nInitStart = i < code.Count && code[i].Is(":=") ? i + 1 : -1;
            while (i < code.Count && !code[i].Is(";") && !code[i].Is("END_VAR"))
                i++;
            string stInitial = nInitStart >= 0 && nInitStart < i ? stText.Substring(code[nInitStart].Offset, code[i - 1].Offset + code[i - 1].Text.Length - code[nInitStart].Offset) : null;
            int nEnd = i < code.Count ? code[i].Offset : stText.Length;
            string stComment = CommentAfter(stText, all, nEnd);
            List<KeyValuePair<string, string>> attributes = AttributesBefore(all, names[0].Offset);
            // declared in the POU itself (the stand-in reads no inheritance)
            foreach (SourceToken name in names)
            {
                var variable = new PrecompileVariable(nNextId++, name.Text, section | VarFlag.PouLocal, stType, stAddress, stComment, name.Offset) { InitialText = stInitial };
                foreach (KeyValuePair<string, string> attribute in attributes)
                    variable.AddAttribute(attribute.Key, attribute.Value);
                if (signature.Declaration != null && signature.MetaObject != null)
                {
                    // the position of the name: its line's id and the offset in the line
                    int nLine = signature.Declaration.FindLineByOffset(name.Offset);
                    if (nLine >= 0)
                        variable.Position = new SourcePosition(signature.MetaObject.ProjectHandle, signature.MetaObject.ObjectGuid, signature.Declaration.GetLineId(nLine),
                            (short)(name.Offset - signature.Declaration.GetLineStartOffset(nLine)), (short)name.Text.Length);
                }
                signature.Variables.Add(variable);
            }
            return i < code.Count && code[i].Is(";") ? i + 1 : i;
        }

        static readonly System.Text.RegularExpressions.Regex ATTRIBUTE = new System.Text.RegularExpressions.Regex(@"^\{\s*attribute\s+'(?<name>[^']*)'\s*(?::=\s*'(?<value>[^']*)')?\s*\}$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>The attribute pragmas ({attribute 'name' [:= 'value']}) right before the declaration, after the token before them.</summary>
        static List<KeyValuePair<string, string>> AttributesBefore(List<SourceToken> all, int nOffset)
        {
            var attributes = new List<KeyValuePair<string, string>>();
            int nIndex = all.FindIndex(t => t.Offset == nOffset);
            for (int j = nIndex - 1; j >= 0 && all[j].IsComment; j--)
            {
                System.Text.RegularExpressions.Match match = ATTRIBUTE.Match(all[j].Text);
                if (match.Success)
                    attributes.Insert(0, new KeyValuePair<string, string>(match.Groups["name"].Value, match.Groups["value"].Success ? match.Groups["value"].Value : string.Empty));
            }
            return attributes;
        }

        /// <summary>The text of a comment that follows the declaration on its line, else null.</summary>
        static string CommentAfter(string stText, List<SourceToken> all, int nOffset)
        {
            SourceToken comment = all.FirstOrDefault(t => t.Offset > nOffset && (t.Type == TokenType.Comment || t.Type == TokenType.DocComment));
            if (comment.Text == null || stText.IndexOf('\n', nOffset, comment.Offset - nOffset) >= 0)
                return null;
            string stComment = comment.Text;
            if (stComment.StartsWith("//"))
                return stComment.TrimStart('/').Trim();
            return stComment.Substring(2, Math.Max(0, stComment.Length - 4)).Trim();
        }

        internal PrecompileSignature FindSignatureById(int nPrecompileId)
        {
            return _signatures.FirstOrDefault(s => s.PrecompileId == nPrecompileId) ?? _gvlSignatures.FirstOrDefault(s => s.PrecompileId == nPrecompileId);
        }

        List<PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ICompiledPOU> _compiledPOUs;

        /// <summary>
        /// The POUs with a structured text implementation, each with the parse tree of its text (read once per
        /// precompile; names resolved to the POU's own variables, then to the global variables).
        /// </summary>
        public IEnumerable<PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ICompiledPOU> AllCompiledPOUs
        {
            get
            {
                if (_compiledPOUs == null)
                {
                    _compiledPOUs = new List<PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ICompiledPOU>();
                    foreach (PrecompileSignature signature in _signatures.Where(s => s.Implementation != null && s.MetaObject != null))
                    {
                        var source = new ParseTree.StSource(signature.Implementation.Text, signature.Implementation, ProjectHandle, signature.ObjectGuid);
                        PrecompileSignature owner = signature;
                        ParseTree.StSequenceStatement tree = ParseTree.StParseTreeReader.Read(source, stName => Resolve(owner, stName));
                        _compiledPOUs.Add(new ParseTree.StCompiledPOU(signature.OrgName, signature.ObjectGuid, tree));
                    }
                }
                return _compiledPOUs;
            }
        }

        /// <summary>The signature id and variable id a name stands for in the POU: its own variable, else a global one; null when none.</summary>
        Tuple<int, int> Resolve(PrecompileSignature owner, string stName)
        {
            PrecompileVariable variable = owner.FindVariable(stName);
            if (variable != null)
                return Tuple.Create(owner.PrecompileId, variable.PrecompileId);
            foreach (PrecompileSignature gvl in _gvlSignatures)
            {
                variable = gvl.FindVariable(stName);
                if (variable != null)
                    return Tuple.Create(gvl.PrecompileId, variable.PrecompileId);
            }
            return null;
        }

        /// <summary>The signature of the object (a POU's or a global variable list's), or null.</summary>
        public PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature this[Guid objectGuid]
        {
            get { return (PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature)GetSignature(objectGuid); }
        }

        /// <summary>
        /// The size of each variable: of its declared type (see <see cref="DeclaredTypes"/>); a user type's is that of
        /// the variables of the signature of its name in this context, -1 when the context does not know it.
        /// </summary>
        public void CalculateVariableSizes(List<ISignature> signatures, List<IVariable> variables, ref List<int> sizes)
        {
            if (sizes == null)
                sizes = new List<int>();
            sizes.Clear();
            foreach (IVariable variable in variables)
                sizes.Add(variable == null ? -1 : SizeOf(variable.Type as ICompiledType, 0));
        }

        int SizeOf(ICompiledType type, int nDepth)
        {
            if (type == null || nDepth > 16)
                return -1;
            if (type is UserdefType userdef)
            {
                PrecompileSignature signature = FindSignatureByName(userdef.Name);
                if (signature == null)
                    return -1;
                int nSize = 0;
                foreach (PrecompileVariable member in signature.Variables)
                {
                    int nMember = SizeOf(member.Type as ICompiledType, nDepth + 1);
                    if (nMember < 0)
                        return -1;
                    nSize += nMember;
                }
                return nSize;
            }
            if (type is ArrayType array)
            {
                int nElement = SizeOf(array.BaseType, nDepth + 1);
                int nOfBytes = new ArrayType(array.Dimensions, new CompiledType(TypeClass.BYTE), array.ToString()).Size(null);
                return nElement < 0 || nOfBytes < 0 ? -1 : nElement * nOfBytes;
            }
            return type.Size(null);
        }

        internal PrecompileSignature FindSignatureByObject(Guid objectGuid)
        {
            return _signatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);
        }

        internal PrecompileSignature FindSignatureByName(string stName)
        {
            return _signatures.FirstOrDefault(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The expression text parsed by the host's parser (one operand: a literal, a direct address, a name); null for an
        /// empty text or one the parser reads nothing of. The type of a literal is its constant type.
        /// </summary>
        public IExpressionInfo GetExpressionInfo(Guid applicationGuid, string stExpression)
        {
            if (string.IsNullOrWhiteSpace(stExpression))
                return null;
            var lm = PELTELOR.ElreVia.Core.SystemInstances.LanguageModelMgr;
            IExpression parsed = lm.CreateParser(lm.CreateScanner(stExpression.Trim(), false, false, false, false)).ParseOperand();
            if (parsed == null)
                return null;
            ICompiledType type = parsed.Type;
            if (type == null && parsed is ILiteralExpression literal)
                type = new CompiledType(literal.ConstantType);
            return new ExpressionInfo(parsed, type);
        }

        public IPrecompileScope CreatePrecompileScope(Guid objectGuid)
        {
            return new PrecompileScope(this, objectGuid);
        }

        public ISignature GetSignature(Guid objectGuid)
        {
            return (ISignature)FindSignatureByObject(objectGuid) ?? _gvlSignatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);
        }

        public ISignature GetSignature(string stName)
        {
            return FindSignatureByName(stName);
        }

        /// <summary>The context of the project's own POUs: no library (empty).</summary>
        public string LibraryPath
        {
            get { return string.Empty; }
        }

        /// <summary>The context of the project's own POUs: no namespace (empty).</summary>
        public string Namespace
        {
            get { return string.Empty; }
        }

        /// <summary>The project's own POUs are named without a namespace.</summary>
        public bool QualifiedAccessOnly
        {
            get { return false; }
        }

        /// <summary>The signatures read below the object's POU, as the internal interface hands them.</summary>
        public IEnumerable<PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature> _GetSubSignatures(Guid objectGuid)
        {
            return GetSubSignatures(objectGuid).Cast<PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces._ISignature>();
        }

        /// <summary>The signatures of the methods read below the object's POU.</summary>
        public ISignature[] GetSubSignatures(Guid objectGuid)
        {
            return _signatures.Where(s => s.ParentObjectGuid == objectGuid && objectGuid != Guid.Empty).ToArray();
        }

        /// <summary>
        /// The POU of the object with the parse tree of its structured text (statements and expressions with their
        /// positions in the implementation's document), or null when the object has no structured text implementation.
        /// </summary>
        public ICompiledPOU GetCompiledPOU(Guid objectGuid)
        {
            return AllCompiledPOUs.OfType<ParseTree.StCompiledPOU>().FirstOrDefault(p => p.ObjectGuid == objectGuid);
        }

        /// <summary>The variables of the signature that the type of the variable named by the path is (an instance of a function block).</summary>
        public IIdentifierInfo[] FindSubelements(Guid objectGuid, string stAccessPath, FindSubelementsFlags flags, out bool bSuccessfulFinally)
        {
            PrecompileSignature owner = FindSignatureByObject(objectGuid);
            PrecompileVariable variable = owner == null ? null : owner.FindVariable(stAccessPath);
            PrecompileSignature type = variable == null ? FindSignatureByName(stAccessPath) : FindSignatureByName(variable.TypeName);
            bSuccessfulFinally = type != null;
            if (type == null)
                return new IIdentifierInfo[0];
            return type.Variables.Select(v => (IIdentifierInfo)new PrecompileIdentifierInfo(type, v)).ToArray();
        }

        public IIdentifierInfo[] GetIdentifierInfo(Guid objectGuid, string stIdentifier)
        {
            return GetIdentifierInfoFast(objectGuid, stIdentifier);
        }

        /// <summary>The variable of the object's signature with that name, else the POU with that name; empty when none.</summary>
        public IIdentifierInfo[] GetIdentifierInfoFast(Guid objectGuid, string stIdentifier)
        {
            if (string.IsNullOrWhiteSpace(stIdentifier))
                return new IIdentifierInfo[0];
            string stName = stIdentifier.Trim();
            PrecompileSignature owner = FindSignatureByObject(objectGuid);
            PrecompileVariable variable = owner == null ? null : owner.FindVariable(stName);
            if (variable != null)
                return new IIdentifierInfo[] { new PrecompileIdentifierInfo(owner, variable) };
            PrecompileSignature signature = FindSignatureByName(stName);
            if (signature != null)
                return new IIdentifierInfo[] { new PrecompileIdentifierInfo(signature, null) };
            return new IIdentifierInfo[0];
        }

        public bool IsEmpty()
        {
            return _signatures.Count == 0;
        }

        /// <summary>The signatures of the POUs and of the global variable lists.</summary>
        public ISignature[] AllSignatures
        {
            get { return _signatures.Concat(_gvlSignatures).ToArray(); }
        }

        /// <summary>All signatures (of the POUs, their methods and the global variable lists).</summary>
        public ISignature[] GetAllSignaturesFlat()
        {
            return AllSignatures;
        }

        public ISignature[] FindSignature(string stName)
        {
            return _signatures.Where(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        /// <summary>The stand-in precompiler reads no inheritance: none.</summary>
        public ISignature[] FindSubSignatures(ISignature baseSignature)
        {
            return new ISignature[0];
        }

        /// <summary>
        /// The identifiers of the text that the scope of the POU (its method or action when named) does not know: not a
        /// variable of it (or of its POU), of a global variable list, not a POU, type or key word; not a member after '.',
        /// nor called with '('. The type is derived from an assignment with a typed operand alone on the other side
        /// (a variable, TRUE/FALSE, an integer (INT) or real (REAL) literal).
        /// </summary>
        internal IDeclarationInfo[] ParseForUnknownIdentifiers(string stContent, string stPou, string stMethod)
        {
            PrecompileSignature gvl = _gvlSignatures.FirstOrDefault(s => string.Equals(s.OrgName, stPou, StringComparison.OrdinalIgnoreCase));
            PrecompileSignature pou = gvl ?? FindSignatureByName(stPou);
            if (pou == null)
                return new IDeclarationInfo[0];
            PrecompileSignature method = string.IsNullOrEmpty(stMethod) ? null
                : _signatures.FirstOrDefault(s => s.ParentObjectGuid == pou.ObjectGuid && string.Equals(s.OrgName, stMethod, StringComparison.OrdinalIgnoreCase));
            Func<string, PrecompileVariable> find = stName =>
                (method == null ? null : method.FindVariable(stName)) ?? pou.FindVariable(stName)
                ?? _gvlSignatures.Select(g => g.FindVariable(stName)).FirstOrDefault(v => v != null);
            List<SourceToken> tokens = SourceToken.Read(stContent, false);
            var result = new List<IDeclarationInfo>();
            for (int i = 0; i < tokens.Count; i++)
            {
                SourceToken token = tokens[i];
                if (token.Type != TokenType.Identifier)
                    continue;
                if (i > 0 && (tokens[i - 1].Is(".") || tokens[i - 1].Is("#")))
                    continue;
                if (i + 1 < tokens.Count && (tokens[i + 1].Is("(") || tokens[i + 1].Is("#")))
                    continue;
                TypeClass typeClass;
                if (find(token.Text) != null || FindSignatureByName(token.Text) != null || _gvlSignatures.Any(g => g.OrgName.Equals(token.Text, StringComparison.OrdinalIgnoreCase))
                    || TypeNames.TryGetClass(token.Text, out typeClass) || StLexer.IsKeyword(token.Text))
                    continue;
                if (result.Any(d => string.Equals(d.Name, token.Text, StringComparison.OrdinalIgnoreCase)))
                    continue;
                ICompiledType derived = null;
                if (i + 3 < tokens.Count && tokens[i + 1].Is(":=") && (tokens[i + 3].Is(";") || tokens[i + 3].Type == TokenType.Eof))
                    derived = TypeOf(tokens[i + 2], find);
                else if (i + 2 == tokens.Count - 1 && tokens[i + 1].Is(":="))
                    derived = TypeOf(tokens[i + 2], find);
                else if (i >= 2 && tokens[i - 1].Is(":=") && (i + 1 == tokens.Count || tokens[i + 1].Is(";")) && (i == 2 || tokens[i - 3].Is(";")))
                    derived = TypeOf(tokens[i - 2], find);
                Guid objectGuid = method != null ? method.ObjectGuid : pou.ObjectGuid;
                result.Add(new DeclarationInfo(token.Text, gvl != null ? VarFlag.Global : VarFlag.Local, derived, objectGuid));
            }
            return result.ToArray();
        }

        static ICompiledType TypeOf(SourceToken operand, Func<string, PrecompileVariable> find)
        {
            switch (operand.Type)
            {
                case TokenType.Boolean:
                    return new CompiledType(TypeClass.Bool);
                case TokenType.Integer:
                    return new CompiledType(TypeClass.Int);
                case TokenType.Real:
                    return new CompiledType(TypeClass.Real);
                case TokenType.Identifier:
                    PrecompileVariable variable = find(operand.Text);
                    return variable == null ? null : variable.Type as ICompiledType;
                default:
                    if (operand.Is("TRUE") || operand.Is("FALSE"))
                        return new CompiledType(TypeClass.Bool);
                    return null;
            }
        }

        /// <summary>The global variable lists (a signature each, named as the list, with its variables).</summary>
        public ISignature[] GVLSignatures
        {
            get { return _gvlSignatures.ToArray(); }
        }
    }
}
