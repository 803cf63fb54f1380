// Written for this build: the CNC editor's public editor interface (119's own, not shipped), from its callers.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>A CNC editor, as other plug-ins see it: an editor of a CNC program object (its project, object, and the
    /// object to read), shown in its control.</summary>
    public interface ICNCEditor : IEditor
    {
        /// <summary>The editor's control (e.g. the owner of its dialogs).</summary>
        System.Windows.Forms.Control Control { get; }
    }
}
