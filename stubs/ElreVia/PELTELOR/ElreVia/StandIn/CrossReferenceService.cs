// Stand-in of the host (IDE core) type CrossReferenceService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The cross-reference service of the stand-in host (a system instance): plain positions, accesses and nodes.</summary>
    [TypeGuid("{46b78f02-d871-41df-a993-382aff8fc20c}")]
    [SystemInterface("PELTELOR.ElreVia.LanguageModelUtilities.ICrossReferenceService")]
    public class CrossReferenceService : ICrossReferenceService3
    {
        public ISourcePosition CreateSourcePosition(int nProjectHandle, Guid objectGuid, long nLineId, short? nOffset, short nLength)
        {
            return new SourcePosition(nProjectHandle, objectGuid, nLineId, nOffset ?? 0, nLength);
        }

        public IAccessInfo2 CreateAccessInfo(ISourcePosition position, AccessFlag access, Guid applicationGuid, Guid objectGuid)
        {
            return new AccessInfo(position, access, applicationGuid);
        }

        public ICrossReferenceNode CreateNode(string stName, IAccessInfo2 accessInfo, IVariable variable, ISignature signature, CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType)
        {
            if (accessInfo == null)
                throw new ArgumentNullException("accessInfo");
            return new CrossReferenceNode(stName, accessInfo, variable, signature, null, null, null, null, null) { MatchType = matchType };
        }
    
        /// <summary>
        /// The direct addresses (e.g. %IX0.0) in the POUs of the precompiled model that match the searched text: in a
        /// declaration (AT) with the variable declared there, in code without a variable. Scope, object and search type
        /// do not narrow the stand-in's search.
        /// </summary>
        public IEnumerable<ICrossReferenceNode> GetCrossReferenceNodesWithinApplication(string stSearch, string stScope, Guid objectGuid,
            CrossRefSearchType searchType, CrossRefOccurence occurence, CrossReferenceMatchType matchType, Guid applicationGuid)
        {
            var nodes = new List<ICrossReferenceNode>();
            PreCompileContext context = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>() is LanguageModelManager lmm ? lmm.PrecompiledContext : null;
            if (context == null || string.IsNullOrEmpty(stSearch))
                return nodes;
            Func<string, bool> matches = stAddress => (matchType & CrossReferenceMatchType.BeginsWith) != 0
                ? stAddress.StartsWith(stSearch, StringComparison.OrdinalIgnoreCase)
                : string.Equals(stAddress, stSearch, StringComparison.OrdinalIgnoreCase);
            foreach (PrecompileSignature pou in context.Signatures)
            {
                foreach (SourceToken token in SourceToken.Read(pou.Declaration.Text, false).Where(t => t.Type == TokenType.DirectVariableAbsolute && matches(t.Text)))
                {
                    PrecompileVariable variable = pou.Variables.FirstOrDefault(v => string.Equals(v.AddressText, token.Text, StringComparison.OrdinalIgnoreCase));
                    nodes.Add(PrecompileCrossReferenceService.CreateNode(context, pou, variable, pou, pou.Declaration, token.Offset, token.Text, AccessFlag.IECWriterWAIT, true));
                }
                if (pou.Implementation == null)
                    continue;
                List<SourceToken> code = SourceToken.Read(pou.Implementation.Text, false);
                for (int i = 0; i < code.Count; i++)
                    if (code[i].Type == TokenType.DirectVariableAbsolute && matches(code[i].Text))
                        nodes.Add(PrecompileCrossReferenceService.CreateNode(context, pou, null, pou, pou.Implementation, code[i].Offset, code[i].Text, PrecompileCrossReferenceService.AccessOf(code, i), false));
            }
            return nodes;
        }
}
}
