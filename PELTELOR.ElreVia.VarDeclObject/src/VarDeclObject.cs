// Written for this build: the declaration object of a POU (the part's own main class was not shipped), with only the
// members its callers use: the declaration text (and the declaration interface: owner, position text, declare).
namespace PELTELOR.ElreVia.VarDeclObject
{
    using PELTELOR.ElreVia.TextDocument;

    /// <summary>The declaration part of a POU, embedded in it: its text in a text document of the host.</summary>
    public class VarDeclObject : ITextVarDeclObject
    {
        readonly ITextDocument _textDocument;

        public VarDeclObject()
        {
            _textDocument = APEnvironment.CreateTextDocument();
        }

        public ITextDocument TextDocument
        {
            get { return _textDocument; }
        }

        // The members of the declaration interface (IVarDeclObject, an embedded object), as the host's text declaration
        // does them (the stand-in's helpers on a text document).

        public PELTELOR.ElreVia.Core.Objects.IObject OwnerObject { get; set; }

        public string GetPositionText(long nPosition)
        {
            return PELTELOR.ElreVia.StandIn.TextVarDeclObject.GetPositionText(_textDocument, nPosition);
        }

        public void Declare(IVarDeclaration declaration)
        {
            PELTELOR.ElreVia.StandIn.TextVarDeclObject.Declare(_textDocument, declaration);
        }

        public string GetDeclarationSnippet()
        {
            return _textDocument.Text ?? string.Empty;
        }
    }
}
