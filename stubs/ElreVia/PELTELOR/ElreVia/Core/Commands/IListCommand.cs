// Stand-in of the host (IDE core) type IListCommand: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command that offers a list of subcommands; the chosen index becomes its batch arguments. (Members are added as parts need them.)</summary>
    public interface IListCommand
    {
        /// <summary>The texts of the subcommands.</summary>
        string[] Subcommands { get; }

        /// <summary>The batch arguments that run the subcommand at <paramref name="nIndex"/>.</summary>
        string[] CreateBatchArguments(int nIndex);
    }
}
