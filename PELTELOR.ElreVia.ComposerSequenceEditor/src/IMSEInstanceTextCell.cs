// Written for this build: part of 004's own code that was not shipped (the instance name line of a step's cell).
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The line with the name of the step's instance (renamed in place).</summary>
    public interface IMSEInstanceTextCell : IMSETextCell
    {
    }
}
