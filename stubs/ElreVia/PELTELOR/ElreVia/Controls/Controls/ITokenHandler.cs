// Stand-in of the host (IDE core) type ITokenHandler: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Takes the tokens a token marker finds in a line (offsets in the line).</summary>
    public interface ITokenHandler
    {
        void HandleToken(byte nId, int nOffset, int nLength, Graphics graphics, IInlineTextBox inlineTextBox);
    }
}
