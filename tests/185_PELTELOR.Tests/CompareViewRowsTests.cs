using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using Xunit;

namespace ProjectCompare.Tests
{
    // In the class of the other compare tests: they share the host and its main window, so they must not run side by side.
    public partial class ProjectCompareTests
    {
        /// <summary>The cell of the list's row in the column as it shows on the screen.</summary>
        static Bitmap Shot(ListView list, int nRow, int nColumn)
        {
            Rectangle bounds = list.RectangleToScreen(list.Items[nRow].SubItems[nColumn].Bounds);
            var bitmap = new Bitmap(bounds.Width, bounds.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
                g.CopyFromScreen(bounds.Location, Point.Empty, bounds.Size);
            return bitmap;
        }

        static bool SamePixels(Bitmap a, Bitmap b) =>
            Enumerable.Range(0, a.Width * a.Height).All(i => a.GetPixel(i % a.Width, i / a.Width) == b.GetPixel(i % a.Width, i / a.Width));

        /// <summary>
        /// File > Compare of the primary project with its file after one object was added: the rows of the compare view
        /// name their objects, and the Changes cell of the added object's row shows otherwise than that of an equal row.
        /// </summary>
        [Fact]
        public void CompareCommand_RowsNameTheirObjectsAndMarkTheAddedOne()
        {
            Host.Start();
            int nProject = Host.CreateProject(true, ("A", "same"));
            string stFile = SystemInstances.Engine.Projects.GetProjectByHandle(nProject).Path;
            using (var file = File.Create(stFile))
                Host.ObjectMgr.SaveProject(nProject, file, Path.GetFileName(stFile));
            Host.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new TextObject { Text = "added" }, "B", -1);

            CompareCommand.ExecuteBatch(new[] { "FILE", stFile, "False", "False", "False" });
            TreeTableView tree = ((Control)ProjectViewer()).Controls.OfType<TreeTableView>().Single();
            ListView list = tree.Controls.OfType<ListView>().Single();
            tree.DeselectAll();
            tree.Refresh();
            Application.DoEvents();
            string[] names = list.Items.Cast<ListViewItem>().Select(item => item.SubItems[0].Text).ToArray();

            Assert.Equal(new[] { "A", "B" }, names);
            Assert.False(SamePixels(Shot(list, 0, 1), Shot(list, 1, 1)), "the Changes cells of A (equal) and B (added) look alike");
        }
    }
}
