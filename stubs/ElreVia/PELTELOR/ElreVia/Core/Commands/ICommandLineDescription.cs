// Stand-in of the host (IDE core) type ICommandLineDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>Describes one command line argument (e.g. "--noUI").</summary>
    public interface ICommandLineDescription
    {
        /// <summary>True when the argument may be given only once.</summary>
        bool Unique { get; }

        string CmdName { get; }

        string CmdDescription { get; }

        bool Mandatory { get; }

        /// <summary>The name this one is another name for, or empty.</summary>
        string AliasFor { get; }
    }
}
