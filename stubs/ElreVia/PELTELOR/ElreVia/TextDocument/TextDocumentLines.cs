// Stand-in of the host (IDE core) type TextDocumentLines: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextDocument
{
    /// <summary>
    /// Members of the host's ITextDocument as parts call them: appending an empty line, and a tag (any archivable
    /// value) per line. ITextDocument has implementers in the repository without them (a test's document), so they
    /// are extension members: the tags are kept per document by line id and so stay with their line.
    /// </summary>
    public static class TextDocumentLines
    {
        static readonly ConditionalWeakTable<ITextDocument, Dictionary<long, IArchivable>> s_tags =
            new ConditionalWeakTable<ITextDocument, Dictionary<long, IArchivable>>();

        extension(ITextDocument document)
        {
            /// <summary>Appends an empty line at the end (the stand-in document's line gets the id given).</summary>
            public void AppendEmptyLine(long nLineId)
            {
                var standIn = document as PELTELOR.ElreVia.StandIn.TextDocument;
                if (standIn != null)
                    standIn.AppendEmptyLine(nLineId);
                else
                    document.Insert(document.Length, "\n");
            }

            /// <summary>The tag of the line, or null.</summary>
            public IArchivable GetLineTag(int nLine)
            {
                Dictionary<long, IArchivable> tags = s_tags.GetOrCreateValue(document);
                lock (tags)
                {
                    IArchivable tag;
                    return tags.TryGetValue(document.GetLineId(nLine), out tag) ? tag : null;
                }
            }

            public void SetLineTag(int nLine, IArchivable tag)
            {
                Dictionary<long, IArchivable> tags = s_tags.GetOrCreateValue(document);
                lock (tags)
                {
                    long nId = document.GetLineId(nLine);
                    if (tag == null)
                        tags.Remove(nId);
                    else
                        tags[nId] = tag;
                }
            }
        }
    }
}
