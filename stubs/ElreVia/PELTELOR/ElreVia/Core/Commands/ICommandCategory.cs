// Stand-in of the host (IDE core) type ICommandCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command category (a menu of the main window); found by its [TypeGuid].</summary>
    public interface ICommandCategory
    {
        string Text { get; }

        string Description { get; }
    }
}
