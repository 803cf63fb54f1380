// Stand-in of the host (IDE core) type TextVarDeclObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The textual declaration of a POU of the stand-in host.</summary>
    public class TextVarDeclObject : IObject, ITextVarDeclObject
    {
        readonly TextDocument _textDocument = new TextDocument();

        public IMetaObject MetaObject { get; set; }

        public ITextDocument TextDocument
        {
            get { return _textDocument; }
        }
    }
}
