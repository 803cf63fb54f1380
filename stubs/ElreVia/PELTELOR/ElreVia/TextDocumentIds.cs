// Stand-in of the host (IDE core) type TextDocumentIds: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia
{
    /// <summary>(In the root namespace so that it is seen from every PELTELOR.ElreVia namespace, as a member would be.) A member of the host's ITextDocument that the stand-in's interface leaves out: the generator its line ids come from.</summary>
    public static class TextDocumentIds
    {
        /// <summary>New lines of the host's text document take their ids from the generator; other documents keep their own ids.</summary>
        public static void SetUniqueIdGenerator(this ITextDocument textDocument, IUniqueIdGenerator idGenerator)
        {
            PELTELOR.ElreVia.StandIn.TextDocument standIn = textDocument as PELTELOR.ElreVia.StandIn.TextDocument;
            if (standIn != null)
                standIn.SetUniqueIdGenerator(idGenerator);
        }
    }
}
