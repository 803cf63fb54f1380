// Written for this build: part of 004's own code that was not shipped (a watched variable line in a step's cell).
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The line of a variable of the step watched online.</summary>
    public interface IMSEOnlineWatchVarCell : IMSETextCell
    {
        string Expression { get; }
    }
}
