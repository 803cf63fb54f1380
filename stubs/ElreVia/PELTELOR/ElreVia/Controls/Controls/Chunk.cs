// Stand-in of the host (IDE core) type Chunk: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A token that carries an inline text box (e.g. a monitored value) drawn after its text.</summary>
    public class Chunk : Token
    {
        public Chunk(byte nId, int nOffset, int nLength, IInlineTextBox inlineTextBox)
            : base(nId, nOffset, nLength)
        {
            InlineTextBox = inlineTextBox;
        }

        public IInlineTextBox InlineTextBox { get; }
    }
}
