// Stand-in of the host (IDE core) type IStringApproxMeasurer: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.ConvertedIECCode;

namespace PELTELOR.ElreVia.VisuGenerated
{
    /// <summary>Measures texts approximately for a visualisation element that lays out text (e.g. the alarm table).</summary>
    public interface IStringApproxMeasurer
    {
        void MeasureRepresentativeCharacters(short[] pabyCharWidths, IVisuStructClientData pCurrentClientData, IGlobalContext globalContext);

        bool FinishMeasureRepresentativeCharacters(short[] pabyCharWidths, IVisuStructEvent pEvent, IGlobalContext globalContext);

        /// <summary>The text with line breaks inserted so that each line fits the width; its width and line count are returned.</summary>
        char[] MeasureStringApproximately(short[] pabyCharWidths, char[] pbyString, short iBufferSize, string sFontName, short iFontHeight, long dwFontFlags, short iMaxLength, ShortWrapper iLength, ShortWrapper iCountLines, IGlobalContext globalContext);
    }
}
