// Stand-in of the host (IDE core) type CAMTappetTableWindow: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.CAMObject;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CAMEditor
{
    /// <summary>The tappet table: one row for each tappet track, followed by one row for each of its tappets.</summary>
    public class CAMTappetTableWindow : UserControl
    {
        readonly TreeTableView _table = new TreeTableView { Dock = DockStyle.Fill };

        public CAMTappetTableWindow()
        {
            Controls.Add(_table);
        }

        public TreeTableView Table
        {
            get { return _table; }
        }

        internal void Fill(CAMEditor editor, ICAMObject2 camObject)
        {
            var model = new TreeTableModel();
            model.AddColumn("Delete", HorizontalAlignment.Center, null, null);
            model.AddColumn("Position", HorizontalAlignment.Left, null, null);
            foreach (CAMTappetTrack track in ((CAMObject.CAMObject)camObject).TappetTracks)
            {
                model.AddRootNode(new CAMTappetTableTrackNode(track));
                foreach (ICAMTappet tappet in track.Tappets)
                    model.AddRootNode(new CAMTappetTableEntryNode(editor, track, tappet));
            }
            _table.Model = model;
        }
    }
}
