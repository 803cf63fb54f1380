// Stand-in half of the host's visual editor plug-in (type CompoundVisualEditor): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The editor window of one visualization object: it holds the visual editor (or, online, its browser).</summary>
    internal class CompoundVisualEditor : UserControl
    {
        public CompoundVisualEditor(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            VisualEditor = new VisualEditor { Dock = DockStyle.Fill };
            Controls.Add(VisualEditor);
        }

        public int ProjectHandle { get; }

        /// <summary>The visualization edited.</summary>
        public Guid ObjectGuid { get; }

        public VisualEditor VisualEditor { get; }

        /// <summary>The size the visualization is shown at: the editor's area.</summary>
        public Size VisuEditorSize
        {
            get { return ClientSize; }
        }
    }
}
