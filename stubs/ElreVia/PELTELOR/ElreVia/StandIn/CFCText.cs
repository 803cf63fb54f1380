// Stand-in of the host (IDE core) type CFCText (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A text of a CFC element (a pin's name, the element's type or instance, a value).</summary>
    [TypeGuid("{E23F7B90-4C18-4D6A-B5E2-9A0C31D7F485}")]
    public class CFCText : CFCItem, ICFCText
    {
        [DefaultSerialization("Text")]
        string _stText = string.Empty;

        [DefaultSerialization("Modifiable")]
        bool _bModifiable;

        public string Text
        {
            get { return _stText; }
            set { _stText = value ?? string.Empty; }
        }

        public bool Modifiable
        {
            get { return _bModifiable; }
            set { _bModifiable = value; }
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
