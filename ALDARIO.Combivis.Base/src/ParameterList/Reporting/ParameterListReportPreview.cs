// Written for this build (family code, from its callers in 091's parameter-list editor): the print preview of a parameter list.
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Base.ParameterList.Reporting
{
    /// <summary>A print preview of the list: its name, comment and one line per entry (position, device, ID text, name, value, comment).</summary>
    public class ParameterListReportPreview : PrintPreviewDialog
    {
        readonly string[] _lines;
        int _nextLine;

        public ParameterListReportPreview(IParameterList list)
        {
            _lines = new[] { list.Name, list.Comment ?? string.Empty, string.Empty }
                .Concat(list.Entries.Select(ReportLine)).ToArray();
            var document = new PrintDocument { DocumentName = list.Name };
            document.BeginPrint += (s, e) => _nextLine = 0;
            document.PrintPage += printPage;
            Document = document;
        }

        /// <summary>The line of an entry in the report.</summary>
        public static string ReportLine(IParameterListEntry entry)
        {
            return string.Join("\t", entry.PositionID, entry.DeviceReference, entry.GetColumnContent(ParameterListColumnIndex.IDText),
                entry.GetColumnContent(ParameterListColumnIndex.DefaultParameterName), entry.GetColumnContent(ParameterListColumnIndex.Value), entry.Comment);
        }

        void printPage(object sender, PrintPageEventArgs e)
        {
            using (var font = new Font(FontFamily.GenericMonospace, 9))
            {
                float y = e.MarginBounds.Top;
                while (_nextLine < _lines.Length && y + font.Height <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(_lines[_nextLine++], font, Brushes.Black, e.MarginBounds.Left, y);
                    y += font.Height;
                }
            }
            e.HasMorePages = _nextLine < _lines.Length;
        }
    }
}
