// Stand-in of the host's application composer (an IDE core plug-in) type IIoConnection: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>What an IO of a module instance is connected to.</summary>
    public interface IIoConnection
    {

        EIoConnectionType ConnectionType { get; }

        /// <summary>The text shown for the connection.</summary>
        string Display();

        /// <summary>The text the connection is stored as.</summary>
        string Serialize();
    }
}
