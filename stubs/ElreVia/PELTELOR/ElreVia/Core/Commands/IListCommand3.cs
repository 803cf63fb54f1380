// Stand-in of the host (IDE core) type IListCommand3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface IListCommand3 : IListCommand2
    {
        /// <summary>The icons of the sub-commands, in their order.</summary>
        System.Drawing.Icon[] SubcommandIcons { get; }
    }
}
