// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type IoMapping: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The mapping of an IO of a module instance (archived with the instance).</summary>
    [TypeGuid("{9E1F5C72-4A38-4D06-B6E9-3C27D18A5F40}")]
    public class IoMapping : GenericObject2, IIoMapping
    {
        [DefaultSerialization("DeclId")]
        string _stDeclId;

        [DefaultSerialization("Connection")]
        object _connection;

        public IoMapping()
        {
        }

        public IoMapping(string stDeclId, IIoConnection connection)
        {
            _stDeclId = stDeclId;
            _connection = connection;
        }

        public string DeclId
        {
            get { return _stDeclId; }
        }

        public IIoConnection Connection
        {
            get { return (IIoConnection)_connection; }
        }
    }
}
