/*
 * Declares the callback type that assigns a value to a text list object.
 */
namespace PELTELOR.ElreVia.TextList
{
    internal delegate void AssignmentDelegate(ITextListObject rmo, object value);
}
