// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type IoVariableConnection: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An IO connected to a variable (e.g. a global variable or an IO channel's variable), by its path as written.</summary>
    [TypeGuid("{C85B2E17-0F46-4A9D-83B1-E6D4709A2C58}")]
    public class IoVariableConnection : GenericObject2, IIoConnection
    {
        [DefaultSerialization("Variable")]
        string _stVariable;

        public IoVariableConnection()
        {
        }

        public IoVariableConnection(string stVariable)
        {
            _stVariable = stVariable;
        }

        public string Variable
        {
            get { return _stVariable; }
        }


        /// <summary>A variable is connected as an expression (its path).</summary>
        public EIoConnectionType ConnectionType
        {
            get { return EIoConnectionType.Expression; }
        }

        public string Display()
        {
            return _stVariable ?? string.Empty;
        }

        public string Serialize()
        {
            return _stVariable ?? string.Empty;
        }
        public override string ToString()
        {
            return _stVariable;
        }
    }
}
