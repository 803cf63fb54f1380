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
    /// POU with a textual declaration, its signature with the variables of its VAR sections. Nothing is typified.
    /// </summary>
    internal class PreCompileContext : IPreCompileContext12
    {
        readonly List<PrecompileSignature> _signatures = new List<PrecompileSignature>();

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
                var pou = metaObject == null ? null : metaObject.Object as IPOUObject;
                var declaration = pou == null ? null : pou.Interface as ITextVarDeclObject;
                if (declaration == null)
                    continue;
                var implementation = pou.Implementation as ISTImplementationObject;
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
            else
                return null;
            var signature = new PrecompileSignature(nNextId++, code[1].Text, pouType, code[1].Offset, metaObject, declaration, implementation);
            int i = 2;
            if (pouType == Operator.FUNCTION && i + 1 < code.Count && code[i].Is(":"))
            {
                // the return value: an output with the function's name
                signature.Variables.Add(new PrecompileVariable(nNextId++, code[1].Text, VarFlag.Output, code[i + 1].Text, null, null, code[1].Offset));
                i += 2;
            }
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
            return signature;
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
            while (i < code.Count && !code[i].Is(";") && !code[i].Is("END_VAR"))
                i++;
            int nEnd = i < code.Count ? code[i].Offset : stText.Length;
            string stComment = CommentAfter(stText, all, nEnd);
            foreach (SourceToken name in names)
                signature.Variables.Add(new PrecompileVariable(nNextId++, name.Text, section, stType, stAddress, stComment, name.Offset));
            return i < code.Count && code[i].Is(";") ? i + 1 : i;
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
            return _signatures.FirstOrDefault(s => s.PrecompileId == nPrecompileId);
        }

        internal PrecompileSignature FindSignatureByObject(Guid objectGuid)
        {
            return _signatures.FirstOrDefault(s => s.ObjectGuid == objectGuid);
        }

        internal PrecompileSignature FindSignatureByName(string stName)
        {
            return _signatures.FirstOrDefault(s => string.Equals(s.OrgName, stName, StringComparison.OrdinalIgnoreCase));
        }

        public IPrecompileScope CreatePrecompileScope(Guid objectGuid)
        {
            return new PrecompileScope(this, objectGuid);
        }

        public ISignature GetSignature(Guid objectGuid)
        {
            return FindSignatureByObject(objectGuid);
        }

        public ISignature GetSignature(string stName)
        {
            return FindSignatureByName(stName);
        }

        /// <summary>The context of the project's own POUs: no library.</summary>
        public string LibraryPath
        {
            get { return null; }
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

        public ISignature[] AllSignatures
        {
            get { return _signatures.ToArray(); }
        }

        /// <summary>The stand-in precompiler reads no methods or actions: the signatures themselves.</summary>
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

        /// <summary>The stand-in precompiler reads POUs only, no global variable lists.</summary>
        public ISignature[] GVLSignatures
        {
            get { return new ISignature[0]; }
        }
    }
}
