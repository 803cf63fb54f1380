// Stand-in of the host (IDE core) type IndentFoldHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Folds by indentation: the level of a line is the width of its leading white space (a tab counts as 4).</summary>
    public class IndentFoldHandler : IFoldHandler
    {
        const int TAB_WIDTH = 4;

        public int GetFoldLevel(Buffer buffer, int nLine)
        {
            if (buffer == null || nLine < 0 || nLine >= buffer.LineCount)
                return 0;
            string stLine = buffer.GetLineText(nLine);
            int nLevel = 0;
            foreach (char c in stLine)
            {
                if (c == ' ')
                    nLevel++;
                else if (c == '\t')
                    nLevel += TAB_WIDTH - nLevel % TAB_WIDTH;
                else
                    break;
            }
            return nLevel;
        }
    }
}
