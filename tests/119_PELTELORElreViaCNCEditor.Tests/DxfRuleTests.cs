using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.CNCEditor.dxf;
using Xunit;

namespace CNCEditor.Tests
{
    /// <summary>Rules of the DXF import: polylines with bulges, the order and direction the sorter gives the elements.</summary>
    public class DxfRuleTests
    {
        static List<IGeoInfo> Import(string[] entities, out List<GElement> elems)
        {
            var lines = new List<string> { "0", "SECTION", "2", "ENTITIES" };
            lines.AddRange(entities);
            lines.AddRange(new[] { "0", "ENDSEC", "0", "EOF", "" });
            Logger log = (type, pos, msg) => { };
            DXFDocument doc;
            using (var ascii = new DXFASCIIFile(new MemoryStream(Encoding.ASCII.GetBytes(string.Join("\n", lines)))))
                doc = DXFParser.Parse(ascii, log, new Progress());
            elems = DXFTranslator.Translate(doc, log, new Progress());
            return DXFSorter.Sort(elems, new Vector3(0, 0, 0), 0.001, log, new Progress());
        }

        [Fact]
        public void PolylineWithABulge_BecomesALineAndAHalfCircle()
        {
            List<IGeoInfo> path = Import(new[] {
                "0", "POLYLINE", "8", "0", "66", "1", "10", "0.0", "20", "0.0", "30", "0.0",
                "0", "VERTEX", "8", "0", "10", "0.0", "20", "0.0", "30", "0.0",
                "0", "VERTEX", "8", "0", "10", "10.0", "20", "0.0", "30", "0.0", "42", "1.0",
                "0", "VERTEX", "8", "0", "10", "10.0", "20", "10.0", "30", "0.0",
                "0", "SEQEND", "8", "0" }, out var elems);

            var moves = path.Where(gi => gi.MOVTYP >= 1 && gi.MOVTYP <= 3).ToList();
            Assert.Single(elems);
            Assert.Equal(new short[] { 1, 3 }, moves.Select(gi => gi.MOVTYP));
            Assert.Equal(Math.PI * 5, moves[1].LENGTH, 4);
            Assert.Equal(10, moves[1].DEST_POS.Y, 6);
        }

        [Fact]
        public void EllipseInAPlaneAboveTheOrigin_IsImported()
        {
            List<IGeoInfo> path = Import(new[] {
                "0", "ELLIPSE", "8", "0", "10", "0.0", "20", "0.0", "30", "5.0", "11", "10.0", "21", "0.0", "31", "0.0",
                "40", "0.5", "41", "0.0", "42", "6.283185307179586" }, out var elems);

            Assert.Single(elems);
            Assert.Contains(path, gi => gi.MOVTYP == 8 || gi.MOVTYP == 9);
        }

        [Fact]
        public void Sorter_TurnsALineDrawnBackwardsToContinueThePath()
        {
            List<IGeoInfo> path = Import(new[] {
                "0", "LINE", "8", "0", "10", "0.0", "20", "0.0", "30", "0.0", "11", "10.0", "21", "0.0", "31", "0.0",
                "0", "LINE", "8", "0", "10", "10.0", "20", "10.0", "30", "0.0", "11", "10.0", "21", "0.0", "31", "0.0" }, out var elems);

            var moves = path.Where(gi => gi.MOVTYP == 1).ToList();
            Assert.Equal(2, moves.Count);
            Assert.Equal(10, moves[1].START_POS.X, 6);
            Assert.Equal(0, moves[1].START_POS.Y, 6);
            Assert.Equal(10, moves[1].DEST_POS.Y, 6);
        }
    }
}
