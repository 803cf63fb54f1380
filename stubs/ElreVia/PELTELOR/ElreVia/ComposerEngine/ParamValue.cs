// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ParamValue: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The value a module instance sets for a parameter (archived with the instance).</summary>
    [TypeGuid("{61F4A8D3-B920-4C57-8E0A-D7395C12B6E8}")]
    public class ParamValue : GenericObject2, IParamValue
    {
        [DefaultSerialization("DeclId")]
        string _stDeclId;

        [DefaultSerialization("Value")]
        string _stValue;

        public ParamValue()
        {
        }

        public ParamValue(string stDeclId, string stValue)
        {
            _stDeclId = stDeclId;
            _stValue = stValue;
        }

        public string DeclId
        {
            get { return _stDeclId; }
        }

        public string Value
        {
            get { return _stValue; }
        }
    }
}
