// Stand-in of the host (IDE core) type CrossReferenceNodeNames: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>
    /// The host's ICrossReferenceNode.Name (and IdentifierInfo, ScopeTypeText, Visible, Text) as parts call them; the interface has implementers in the repository (tests)
    /// without it, so it is an extension member: the name the reference uses, its name text.
    /// </summary>
    public static class CrossReferenceNodeNames
    {
        extension(ICrossReferenceNode node)
        {
            public string Name
            {
                get { return node.NameText; }
            }

            /// <summary>The identifier the node names: the variable (or the POU) found, in its signature; null without a signature (175's legacy view).</summary>
            public IIdentifierInfo IdentifierInfo
            {
                get { return node.Signature != null ? new PELTELOR.ElreVia.StandIn.PrecompileIdentifierInfo(node.Signature, node.Variable) : null; }
            }

            /// <summary>Where the found variable is declared: "Global" in a global variable list, "Local" in a POU; empty for a POU (175's legacy view).</summary>
            public string ScopeTypeText
            {
                get
                {
                    if (node.Variable == null || node.Signature == null)
                        return string.Empty;
                    return node.Signature.POUType == Operator.GVL ? "Global" : "Local";
                }
            }

            /// <summary>Whether the node is shown to the user: every node that has a place in an object (175's legacy view).</summary>
            public bool Visible
            {
                get { return node.AccessInfo != null && node.AccessInfo.Position != null; }
            }

            /// <summary>The node as a message text: the name, how it is accessed and where (175's legacy view).</summary>
            public string Text
            {
                get { return string.Format("{0} ({1}): {2}", node.NameText, node.AccessText, node.Location); }
            }
        }
    }
}
