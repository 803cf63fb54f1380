// Written for this build: part of 004's own code that was not shipped (an I/O line in a step's cell).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The line of an I/O of the step's instance and its mapping.</summary>
    public interface IMSEIOCell : IMSETextCell
    {
        IModuleIoDecl IoDecl { get; }

        string CurrentIoMapping();
    }
}
