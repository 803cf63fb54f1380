// Written for this build: part of 004's own code that was not shipped (the data the sequence editor keeps per instance).
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The data the sequence editor keeps per module instance: the step's comment and where its cell was.</summary>
    public interface IMSEInstanceData : IInstanceData
    {
        string SequenceStepComment { get; set; }

        int XCellPosition { get; set; }

        int YCellPosition { get; set; }
    }
}
