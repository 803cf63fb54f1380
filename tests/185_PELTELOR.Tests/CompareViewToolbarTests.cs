using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ProjectCompare;
using Xunit;

namespace ProjectCompare.Tests
{
    /// <summary>The compare view's toolbar and status bars, used as the user sees them in the window.</summary>
    public class CompareViewToolbarTests
    {
        /// <summary>The texts the bar shows (its buttons and fields), left to right.</summary>
        static string[] Shown(TD.SandBar.ToolBar bar)
        {
            ToolStrip strip = bar.Controls.OfType<ToolStrip>().SingleOrDefault();
            return strip == null ? new string[0] : strip.Items.Cast<ToolStripItem>().Where(i => i.Available && !(i is ToolStripSeparator)).Select(i => i.Text).ToArray();
        }

        [Fact]
        public void CompareView_NextDifferenceOnTheToolbarSelectsTheChangedRowAndTheStatusBarShowsTheCounts()
        {
            Host.Start();
            Host.CreateProject(true, ("A", "same"), ("B", "old"));
            string stFile = Host.SaveAndClose(Host.CreateProject(false, ("A", "same"), ("B", "new")));
            ((IStandardCommand)SystemInstances.Engine.CommandManager.GetBatchCommand("project", "compare")).ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False" });
            IDiffView view = Host.DiffViews().Single();
            var viewer = Host.OpenViewers(view).OfType<ProjectDiffView>().Single();
            TD.SandBar.ToolBar[] bars = ((Control)view).Controls.OfType<TD.SandBar.ToolBar>().ToArray();
            TD.SandBar.ToolBar toolBar = bars.Single(b => !(b is TD.SandBar.StatusBar));
            TD.SandBar.ToolBar countsBar = bars.OfType<TD.SandBar.StatusBar>().Single(b => Shown(b).Contains("Differences"));
            var watch = Stopwatch.StartNew();
            while (!Shown(countsBar).Contains("Changes: 1") && watch.ElapsedMilliseconds < 5000)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            bool bChangedRowSelectedBefore = viewer.CanForwardToObject;

            toolBar.Controls.OfType<ToolStrip>().Single().Items.OfType<ToolStripButton>().Single(b => b.ToolTipText == "Next difference").PerformClick();
            Application.DoEvents();

            Assert.False(bChangedRowSelectedBefore);
            Assert.True(viewer.CanForwardToObject, "the changed row is selected");
            Assert.Equal(new[] { "Differences", "Additions: 0", "Deletions: 0", "Changes: 1" }, Shown(countsBar));
        }
    }
}
