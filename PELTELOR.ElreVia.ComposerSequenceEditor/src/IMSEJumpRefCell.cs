// Written for this build: part of 004's own code that was not shipped (a jump reference line in a step's cell).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The line of a jump (a reference to the step the sequence goes on with).</summary>
    public interface IMSEJumpRefCell : IMSETextCell
    {
        IModuleReferenceObject ModuleReferenceObject { get; }

        IModuleSlotObject Slot { get; }

        /// <summary>The step jumped to; null when the jump refers to no step of the sequence.</summary>
        ISequenceStep ReferenceStep { get; }
    }
}
