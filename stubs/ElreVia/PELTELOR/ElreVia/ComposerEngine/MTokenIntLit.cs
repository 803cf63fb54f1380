// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MTokenIntLit: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An integer literal token (signed when it fits a long, else unsigned).</summary>
    public class MTokenIntLit : MTokenLit, IMTokenIntLit
    {
        public MTokenIntLit(ulong ulValue, string stLitValue, ITokPos pos)
            : base(ulValue <= long.MaxValue ? TypeClass.DInt : TypeClass.ULInt, ulValue <= long.MaxValue ? (object)(long)ulValue : ulValue, stLitValue, pos)
        {
            UnsignedValue = ulValue;
        }

        public bool IsSigned
        {
            get { return UnsignedValue <= long.MaxValue; }
        }

        public long SignedValue
        {
            get { return unchecked((long)UnsignedValue); }
        }

        public ulong UnsignedValue { get; }
    }
}
