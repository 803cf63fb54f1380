// Stand-in of the host (IDE core) type ITreeTableViewRenderer3: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A renderer that tells what it shows in a cell as named strings (for tests and exports). Implemented by parts: a member added here must be in every implementer.</summary>
    public interface ITreeTableViewRenderer3 : ITreeTableViewRenderer
    {
        /// <summary>The kind of the renderer.</summary>
        string RendererType { get; }

        /// <summary>What the cell shows, by name (label, colours, pictures as Base64).</summary>
        Dictionary<string, string> GetSerializedRepresentation(TreeTableViewNode node, int nColumnIndex);
    }
}
