// Written for this build: the declaration object of a POU (the part's own main class was not shipped), with only the
// members its callers use: the declaration text.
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
    }
}
