// Written for this build: part of 004's own code that was not shipped (a reference line in a step's cell).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The line of a reference slot of the step's instance (and the instance it refers to).</summary>
    public interface IMSERefCell : IMSETextCell
    {
        /// <summary>The reference; null on the line of a slot that refers to nothing yet.</summary>
        IModuleReferenceObject Reference { get; }

        IModuleSlotObject Slot { get; }
    }
}
