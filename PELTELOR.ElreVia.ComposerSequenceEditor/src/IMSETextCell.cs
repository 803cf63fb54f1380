// Written for this build: part of 004's own code that was not shipped (a text line in a step's cell).
using System.Windows.Forms;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>A text line in a step's cell (name, parameter, reference, I/O, comment, watch).</summary>
    public interface IMSETextCell
    {
        IMSECell ParentCell { get; }

        IModuleInstanceObject ModuleInstanceObject { get; }

        string ToolTipText { get; }

        /// <summary>The control to edit the line in place; false when the line is not edited in place.</summary>
        bool InstanciateEditInputBox(out Control InputBox);
    }
}
