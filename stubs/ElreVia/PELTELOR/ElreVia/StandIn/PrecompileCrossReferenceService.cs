// Stand-in of the host (IDE core): the cross references of the stand-in's precompiled model; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Finds the uses of a POU or of a variable of the precompiled model (<see cref="LanguageModelManager.Precompile"/>)
    /// by reading the structured text of the POUs: the declaration, then each place that names it.
    /// </summary>
    [TypeGuid("{115C3A3D-D8E1-43F8-BD58-A107350FAB8F}")]
    public class PrecompileCrossReferenceService : IPrecompileCrossReferenceService
    {
        static PreCompileContext Context
        {
            get { return ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>() is LanguageModelManager lmm ? lmm.PrecompiledContext : null; }
        }

        /// <summary>The declaration of the POU, the declarations of variables of its type and the places in code that name it.</summary>
        public IList<ICrossReferenceNode> GetSignatureCrossReferences(int nSignaturePrecompileId)
        {
            var nodes = new List<ICrossReferenceNode>();
            PreCompileContext context = Context;
            PrecompileSignature signature = context == null ? null : context.FindSignatureById(nSignaturePrecompileId);
            if (signature == null)
                return nodes;
            nodes.Add(CreateNode(context, signature, null, signature, signature.Declaration, signature.NameOffset, AccessFlag.IECWriterWAIT, true));
            foreach (PrecompileSignature pou in context.Signatures)
            {
                foreach (SourceToken token in Named(pou.Declaration, signature.OrgName).Where(t => pou != signature || t.Offset != signature.NameOffset))
                    nodes.Add(CreateNode(context, signature, null, pou, pou.Declaration, token.Offset, AccessFlag.OtDeclaredType, true));
                List<SourceToken> code = SourceToken.Read(pou.Implementation == null ? null : pou.Implementation.Text, false);
                for (int i = 0; i < code.Count; i++)
                    if (code[i].Type == TokenType.Identifier && code[i].Is(signature.OrgName) && (i == 0 || !code[i - 1].Is(".")))
                        nodes.Add(CreateNode(context, signature, null, pou, pou.Implementation, code[i].Offset, AccessOf(code, i), false));
            }
            return nodes;
        }

        /// <summary>
        /// The declaration of the variable and the places in code that name it: in its own POU by its name, in
        /// other POUs qualified by the name of its program or of an instance of its function block.
        /// </summary>
        public IList<ICrossReferenceNode> GetVariableCrossReferences(int nSignaturePrecompileId, int nVariablePrecompileId)
        {
            var nodes = new List<ICrossReferenceNode>();
            PreCompileContext context = Context;
            PrecompileSignature signature = context == null ? null : context.FindSignatureById(nSignaturePrecompileId);
            PrecompileVariable variable = signature == null ? null : signature.Variables.FirstOrDefault(v => v.PrecompileId == nVariablePrecompileId);
            if (variable == null)
                return nodes;
            nodes.Add(CreateNode(context, signature, variable, signature, signature.Declaration, variable.DeclarationOffset, AccessFlag.IECWriterWAIT, true));
            foreach (PrecompileSignature pou in context.Signatures)
            {
                List<SourceToken> code = SourceToken.Read(pou.Implementation == null ? null : pou.Implementation.Text, false);
                for (int i = 0; i < code.Count; i++)
                {
                    if (code[i].Type != TokenType.Identifier || !code[i].Is(variable.OrgName))
                        continue;
                    bool bQualified = i >= 2 && code[i - 1].Is(".");
                    bool bFound = pou == signature ? !bQualified : bQualified && Qualifies(pou, code[i - 2].Text, signature);
                    if (bFound)
                        nodes.Add(CreateNode(context, signature, variable, pou, pou.Implementation, code[i].Offset, AccessOf(code, i), false));
                }
            }
            return nodes;
        }

        /// <summary>Whether the name before the dot is the program itself or an instance (in the POU) of the function block.</summary>
        static bool Qualifies(PrecompileSignature pou, string stPrefix, PrecompileSignature signature)
        {
            if (signature.POUType == Operator.PROGRAM && string.Equals(stPrefix, signature.OrgName, StringComparison.OrdinalIgnoreCase))
                return true;
            PrecompileVariable instance = pou.FindVariable(stPrefix);
            return instance != null && string.Equals(instance.TypeName, signature.OrgName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Written when an assignment follows, called when a parenthesis follows, else read.</summary>
        internal static AccessFlag AccessOf(List<SourceToken> code, int i)
        {
            if (i + 1 < code.Count && code[i + 1].Is(":="))
                return AccessFlag.WRITE;
            if (i + 1 < code.Count && code[i + 1].Is("("))
                return AccessFlag.CALL;
            return AccessFlag.READ;
        }

        static IEnumerable<SourceToken> Named(ITextDocument document, string stName)
        {
            return SourceToken.Read(document.Text, false).Where(t => t.Type == TokenType.Identifier && t.Is(stName));
        }

        static ICrossReferenceNode CreateNode(PreCompileContext context, PrecompileSignature signature, PrecompileVariable variable, PrecompileSignature pou, ITextDocument document, int nOffset, AccessFlag access, bool bDeclaration)
        {
            return CreateNode(context, signature, variable, pou, document, nOffset, variable != null ? variable.OrgName : signature.OrgName, access, bDeclaration);
        }

        /// <summary>The node of the name found at the offset of the text of the POU (the declaration or the implementation).</summary>
        internal static ICrossReferenceNode CreateNode(PreCompileContext context, PrecompileSignature signature, PrecompileVariable variable, PrecompileSignature pou, ITextDocument document, int nOffset, string stName, AccessFlag access, bool bDeclaration)
        {
            int nLine = document.FindLineByOffset(nOffset);
            int nColumn = nOffset - document.GetLineStartOffset(nLine);
            var position = new SourcePosition(context.ProjectHandle, pou.ObjectGuid, document.GetLineId(nLine), (short)nColumn, (short)stName.Length);
            var accessInfo = new AccessInfo(position, access, context.ApplicationGuid);
            string stLocation = string.Format("Line {0}, Column {1} ({2})", nLine + 1, nColumn + 1, bDeclaration ? "Decl" : "Impl");
            return new CrossReferenceNode(stName, accessInfo, variable, signature, pou.MetaObject,
                variable != null ? variable.TypeName : signature.POUType.ToString(), variable != null ? variable.AddressText : null, stLocation,
                variable != null ? variable.Comment : null);
        }
    }
}
