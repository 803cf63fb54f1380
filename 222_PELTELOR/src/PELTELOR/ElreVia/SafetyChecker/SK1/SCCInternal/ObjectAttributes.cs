using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Messages;

namespace PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal
{
    [ConditionalActivateMessagesAttribute("AP.Safety")]
    internal class ObjectAttributes
    {
        internal readonly XIdentifier ObjectIdent;      // objName can be: "mypou", "operate_0", "theprog". thats a IdReal
        internal List<DeclarationAttributes> AttribsOnDeclarationTable;
        internal Dictionary<int, int> VarnameIDToFirstTableindex;
        internal Dictionary<string, int> IecmatchkeyToFirstTableindex;
        internal Dictionary<string, List<int>> SignificancematchkeyToNoncommentedTableindices;
        internal int Referenced = 0;            // filled by access from other objects
        internal bool IsForwardReferenced = false;  // filled from parameters: is caller of this object
        internal List<ObjectAttributes> FbTyperefs = new List<ObjectAttributes>();  // all types refed by fb instances in this code
        internal ObjectAttributes(ICodeObject o,
            int nSignificantCharacters)
        {
            string stObjName = o.ObjectMetaInfo.ObjectName;
            ObjectIdent = new XIdentifier(stObjName, stObjName,
                nSignificantCharacters);
            List<DeclarationEntry> declarationTable = o.DeclarationTable;
            AttribsOnDeclarationTable =
                new List<DeclarationAttributes>(declarationTable.Count);
            VarnameIDToFirstTableindex =
                new Dictionary<int, int>(declarationTable.Count);
            IecmatchkeyToFirstTableindex =
                new Dictionary<string, int>(declarationTable.Count);
            SignificancematchkeyToNoncommentedTableindices =
                new Dictionary<string, List<int>>(declarationTable.Count);
            // Indices i in the three dictionaries refer to positions in AttribsOnDeclarationTable,
            // which is filled in the same order as the table.
            for (int i = 0; i < declarationTable.Count; i++) {
                DeclarationEntry entry = declarationTable[i];
                DeclarationAttributes attrStore =
                    new DeclarationAttributes(entry, o,
                        nSignificantCharacters);
                AttribsOnDeclarationTable.Add(attrStore);
                // by IdVarname (an IdInt)
                if (!VarnameIDToFirstTableindex.ContainsKey(entry.VarnameID)) {
                    VarnameIDToFirstTableindex.Add(entry.VarnameID, i);
                } else {
                    // do not overwrite
                }
                // by IecMatchKey
                if (!IecmatchkeyToFirstTableindex.ContainsKey(attrStore.VarIdent.IecMatchKey)) {
                    IecmatchkeyToFirstTableindex.Add(attrStore.VarIdent.IecMatchKey, i);
                } else {
                    // only the one resulting in the most local scope should be
                    // present in table; other ones should have had the out-comment
                    // bit set in declaration table; do not overwrite
                }
                // by SignificanceMatchKey
                if (entry.OutCommented) {
                    // ignore those
                } else {
                    // index can be multiply present
                    List<int> xIndices;
                    // Every entry sharing a significance key is listed, so callers can detect
                    // names that collide within the significant characters.
                    if (SignificancematchkeyToNoncommentedTableindices.TryGetValue(attrStore.VarIdent.SignificanceMatchKey, out xIndices)) {
                        xIndices.Add(i);
                    } else {
                        xIndices = new List<int> { i };
                        SignificancematchkeyToNoncommentedTableindices.Add(attrStore.VarIdent.SignificanceMatchKey, xIndices);
                    }
                }
            }
        }
    }
}
