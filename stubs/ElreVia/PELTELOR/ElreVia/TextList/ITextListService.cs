// Stand-in of the host (IDE core) type ITextListService: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextList
{
    /// <summary>The text list service (implemented by part 274's TextListService).</summary>
    public interface ITextListService
    {
        /// <summary>Converts the enumeration named <paramref name="objectName"/> of the project into a text list enumeration; true when done.</summary>
        bool TryConvertToTextListEnumeration(int projectHandle, string objectName);
    }
}
