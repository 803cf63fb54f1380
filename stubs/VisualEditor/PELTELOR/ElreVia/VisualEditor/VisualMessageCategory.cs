// Stand-in half of the host's visual editor plug-in (type VisualMessageCategory): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>The message category of the visual editor (the online visualization's log goes there).</summary>
    [TypeGuid("{CF7EAD4A-D48B-4A51-A2CA-07A8639BFF95}")]
    internal class VisualMessageCategory : IMessageCategory
    {
        public static readonly VisualMessageCategory Singleton = new VisualMessageCategory();

        VisualMessageCategory()
        {
        }

        public string Text
        {
            get { return "Visualization"; }
        }

        public Icon Icon
        {
            get { return null; }
        }
    }
}
