// Stand-in of the host (IDE core) type ICommandLineOptionDescription: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    /// <summary>A command line option: an argument with a value (e.g. "--profile=name").</summary>
    public interface ICommandLineOptionDescription : ICommandLineDescription
    {
        string DefaultValue { get; }

        /// <summary>Throws when the value is not acceptable.</summary>
        void Check(string value);
    }
}
