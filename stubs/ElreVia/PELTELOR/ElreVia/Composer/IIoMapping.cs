// Stand-in of the host's application composer (an IDE core plug-in) type IIoMapping: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The mapping of an IO of a module instance: the IO (by its id) and its connection.</summary>
    public interface IIoMapping
    {
        /// <summary>The id of the IO as the module declares it.</summary>
        string DeclId { get; }

        IIoConnection Connection { get; }
    }
}
