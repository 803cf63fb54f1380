// Stand-in of the host (IDE core) type IOptionStorage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>The option storage of the running program (a system instance).</summary>
    public interface IOptionStorage
    {
        IOptionKey GetRootKey(OptionRoot root);

        /// <summary>Writes the options of the root to the stream.</summary>
        void Save(OptionRoot root, System.IO.Stream stream);

        /// <summary>Replaces the options of the root by those read from the stream.</summary>
        void Load(OptionRoot root, System.IO.Stream stream);

        /// <summary>Raised after a value of an option key was set.</summary>
        event OptionEventHandler OptionChanged;

        /// <summary>An option (a key or value) was created (218 follows the device editor options).</summary>
        event OptionEventHandler OptionCreated;

        /// <summary>An option (a key or value) was deleted.</summary>
        event OptionEventHandler OptionDeleted;
    }
}
