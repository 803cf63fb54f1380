/*
 * Reports every id already in use to the generator through Use, both on items and on the text
 * lines of snippets. Ids of -1 are skipped.
 */
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.NWLObject
{
    class NWLItemIdGeneratorInitalizer : AbstractItemProcessor
    {
        IUniqueIdGenerator _idGenerator;
       
        public NWLItemIdGeneratorInitalizer(IUniqueIdGenerator idGenerator) : base()
        {
            _idGenerator = idGenerator;
        }

        public override void Process(INWLItem inwlItem)
        {
            if (inwlItem != null
                && inwlItem.Id != -1)
            {
                _idGenerator.Use(inwlItem.Id);
            }
        }

        public override void ProcessSnippet(ISTSnippet snippet)
        {
            // The snippet's own id is reported before the null check. Its text document is then
            // bound to the same generator, and each of its line ids other than -1 is reported as
            // well.
            Process(snippet);
            if (snippet == null || snippet.Snippet == null)
            {
                return;
            }
            snippet.Snippet.TextDocument.SetUniqueIdGenerator(_idGenerator);
            ITextDocument textDocument = snippet.Snippet.TextDocument;
            for (int i = 0; i < textDocument.LineCount; i++)
            {
                long id = textDocument.GetLineId(i);
                if (id != -1)
                {
                    _idGenerator.Use(id);
                }
            }
        }
    }
}
