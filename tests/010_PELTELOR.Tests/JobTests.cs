using System;
using System.Linq;
using PELTELOR.ElreVia.CloneDetection;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using Xunit;

namespace CloneDetection.Tests
{
    /// <summary>One test per job of 010, through the command and view as the program runs them.</summary>
    public class JobTests
    {
        internal const string VARIABLES = "\tnA : INT;\n\tnB : INT;\n\tnSum : INT;\n\tarValues : ARRAY [0..9] OF INT;\n\ti : INT;\n";

        /// <summary>Structured text of a POU: its own statement, then the block both POUs share.</summary>
        internal static string Code(string stOwn)
        {
            return stOwn + "\n"
                + "nSum := 0;\n"
                + "FOR i := 0 TO 9 DO\n"
                + "\tIF arValues[i] > nA THEN\n"
                + "\t\tnSum := nSum + arValues[i] * 2;\n"
                + "\tELSE\n"
                + "\t\tnSum := nSum - (nB + 1);\n"
                + "\tEND_IF\n"
                + "END_FOR\n";
        }

        [Fact]
        public void FindClones_Command_ShowsTheDuplicatedBlockOfTwoPrograms()
        {
            using (var host = new Host())
            {
                host.Program("PLC_A", VARIABLES, Code("nA := 1;"));
                host.Program("PLC_B", VARIABLES, Code("nB := nA * 3;"));
                var command = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand("staticanalysis", "detectclones");
                command.ExecuteBatch(command.CreateBatchArguments());

                var view = (System.Windows.Forms.Control)Host.ResultViews.Single();
                var summary = (TreeTableView)Host.Find(view, "_ttvSummary");
                var rows = Enumerable.Range(0, summary.Model.Sentinel.ChildCount).Select(i => summary.Model.Sentinel.GetChild(i)).ToArray();
                Assert.Equal("1", Value(rows, "Number of clones found"));
                var results = (TreeTableView)Host.Find(view, "_ttvResult");
                Assert.Equal(1, results.Model.Sentinel.ChildCount);
            }
        }

        [Fact]
        public void ResultView_ComparesTheTwoOccurrencesOfAClone_SideBySide()
        {
            using (var host = new Host())
            {
                host.Program("PLC_A", VARIABLES, Code("nA := 1;"));
                host.Program("PLC_B", VARIABLES, Code("nB := nA * 3;"));
                var command = (IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand("staticanalysis", "detectclones");
                command.ExecuteBatch(command.CreateBatchArguments());

                var view = (System.Windows.Forms.Control)Host.ResultViews.Single();
                var results = (TreeTableView)Host.Find(view, "_ttvResult");
                TreeTableViewNode clone = results.Nodes[0];
                Assert.Equal(2, clone.Nodes.Count);
                clone.Nodes[0].Selected = true;
                clone.Nodes[1].Selected = true;
                var compare = (System.Windows.Forms.Button)Host.Find(view, "_btShowSelectedClones");
                Assert.True(compare.Enabled);
                compare.PerformClick();

                Assert.Equal(new[] { "PLC_A [App]", "PLC_B [App]" }, new[] { Host.Find(view, "_lblTitleLeft").Text, Host.Find(view, "_lblTitleRight").Text }.OrderBy(t => t));
                var left = (PELTELOR.ElreVia.IECTextEditor.IIECTextEditor)((System.Windows.Forms.SplitContainer)Host.Find(view, "_horizontalSplitContainer")).Panel1.Controls.OfType<PELTELOR.ElreVia.IECTextEditor.IIECTextEditor>().Single();
                long nPosition;
                int nLength;
                left.GetSelection(out nPosition, out nLength);
                Assert.True(nLength > 0);
            }
        }

        static string Value(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode[] rows, string stName)
        {
            var row = rows.Single(r => Equals(r.GetValue(0), stName));
            return Convert.ToString(row.GetValue(1));
        }
    }
}
