// Stand-in of the host (IDE core) type LiteralValue: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A constant value of the stand-in language model.</summary>
    internal class LiteralValue : ILiteralValue
    {
        LiteralValue(KindOfLiteral kind)
        {
            KindOf = kind;
        }

        public static LiteralValue FromBool(bool bValue) { return new LiteralValue(KindOfLiteral.LT_BOOL) { Bool = bValue }; }

        public static LiteralValue FromSigned(long lValue) { return new LiteralValue(KindOfLiteral.LT_SIGNED_INT) { SignedLong = lValue }; }

        public static LiteralValue FromUnsigned(ulong ulValue) { return new LiteralValue(KindOfLiteral.LT_UNSIGNED_INT) { UnsignedLong = ulValue }; }

        public static LiteralValue FromFloat(double dValue) { return new LiteralValue(KindOfLiteral.LT_FLOAT) { Float = dValue }; }

        public static LiteralValue FromString(string stValue) { return new LiteralValue(KindOfLiteral.LT_STRING) { String = stValue }; }

        public KindOfLiteral KindOf { get; }

        public bool Bool { get; private set; }

        public long SignedLong { get; private set; }

        public ulong UnsignedLong { get; private set; }

        public double Float { get; private set; }

        public string String { get; private set; }

        public bool IsNumber
        {
            get { return KindOf == KindOfLiteral.LT_SIGNED_INT || KindOf == KindOfLiteral.LT_UNSIGNED_INT || KindOf == KindOfLiteral.LT_FLOAT; }
        }

        /// <summary>An integer as signed (an unsigned one is reinterpreted); a float is not asked for.</summary>
        public long AsSigned
        {
            get { return KindOf == KindOfLiteral.LT_UNSIGNED_INT ? unchecked((long)UnsignedLong) : KindOf == KindOfLiteral.LT_BOOL ? (Bool ? 1 : 0) : SignedLong; }
        }

        public double AsFloat
        {
            get { return KindOf == KindOfLiteral.LT_FLOAT ? Float : KindOf == KindOfLiteral.LT_UNSIGNED_INT ? UnsignedLong : (double)AsSigned; }
        }

        public override string ToString()
        {
            switch (KindOf)
            {
                case KindOfLiteral.LT_BOOL: return Bool ? "TRUE" : "FALSE";
                case KindOfLiteral.LT_SIGNED_INT: return SignedLong.ToString(CultureInfo.InvariantCulture);
                case KindOfLiteral.LT_UNSIGNED_INT: return UnsignedLong.ToString(CultureInfo.InvariantCulture);
                case KindOfLiteral.LT_FLOAT: return Float.ToString("R", CultureInfo.InvariantCulture);
                default: return String;
            }
        }
    }
}
