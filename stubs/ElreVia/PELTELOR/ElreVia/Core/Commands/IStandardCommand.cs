// Stand-in of the host (IDE core) type IStandardCommand: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command shown as a menu item that can be enabled or hidden.</summary>
    public interface IStandardCommand : ICommand
    {
        bool Enabled { get; }

        bool IsVisible(bool bContextMenu);
    }
}
