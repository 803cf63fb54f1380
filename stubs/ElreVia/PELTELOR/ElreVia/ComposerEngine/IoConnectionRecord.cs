// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type IoConnectionRecord: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>
    /// The connection of an IO as the stand-in keeps it when a part gives one of its own (a channel, an expression, an IO
    /// of another instance): its kind and its text forms, archived with the instance.
    /// </summary>
    [TypeGuid("{0B7E4D19-62A3-4C85-9E20-F1D35A8C6B74}")]
    public class IoConnectionRecord : GenericObject2, IIoConnection
    {
        [DefaultSerialization("Type")]
        int _nType;

        [DefaultSerialization("Display")]
        string _stDisplay;

        [DefaultSerialization("Text")]
        string _stText;

        public IoConnectionRecord()
        {
        }

        public IoConnectionRecord(EIoConnectionType type, string stDisplay, string stText)
        {
            _nType = (int)type;
            _stDisplay = stDisplay;
            _stText = stText;
        }

        public EIoConnectionType ConnectionType
        {
            get { return (EIoConnectionType)_nType; }
        }

        public string Display()
        {
            return _stDisplay ?? string.Empty;
        }

        public string Serialize()
        {
            return _stText ?? string.Empty;
        }

        public override string ToString()
        {
            return Display();
        }
    }
}
