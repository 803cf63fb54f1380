// Written for this build: part of 004's own code that was not shipped (the comment line of a step's cell).
namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>The comment of a step.</summary>
    public interface IMSECommentCell : IMSETextCell
    {
        string GetComment();
    }
}
