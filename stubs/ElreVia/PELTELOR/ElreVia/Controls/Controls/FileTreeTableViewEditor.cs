// Stand-in of the host (IDE core) type FileTreeTableViewEditor: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Edits a cell by choosing a file (the stand-in's tree table draws and edits nothing; the filter and title are kept).</summary>
    public class FileTreeTableViewEditor : ITreeTableViewEditor
    {
        public FileTreeTableViewEditor(string stFilter, string stTitle)
        {
            Filter = stFilter;
            Title = stTitle;
        }
        
        /// <summary>The file dialog's filter ("Text|*.ext|...").</summary>
        public string Filter { get; }
        
        public string Title { get; }
    }
}
