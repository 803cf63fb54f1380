// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MTokenLit: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A literal token: a string, a boolean, a real, a time.</summary>
    public class MTokenLit : MToken, IMTokenLit
    {
        public MTokenLit(TypeClass typeClass, object value, string stLitValue, ITokPos pos)
            : base(EMTokenType.Lit, stLitValue, pos)
        {
            Class = typeClass;
            Value = value;
        }

        public TypeClass Class { get; }

        public object Value { get; }

        public string LitValue
        {
            get { return Text; }
        }
    }
}
