// Stand-in of the host (IDE core) type IOptionStorage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>The option storage of the running program (a system instance).</summary>
    public interface IOptionStorage
    {
        IOptionKey GetRootKey(OptionRoot root);

        /// <summary>Raised after a value of an option key was set.</summary>
        event OptionEventHandler OptionChanged;
    }
}
