// Stand-in of the host (IDE core) scanner's duration members (GetDuration, GetLDuration with out parameters, as 002 calls them): a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Members of the host's scanner that the stand-in's IScanner leaves out: the value of a TIME or LTIME literal token.</summary>
    public static class ScannerDurations
    {
        /// <summary>The milliseconds of the TIME literal token (e.g. T#1s500ms); <paramref name="bOverflow"/> when they don't fit 32 bits.</summary>
        public static void GetDuration(this IScanner scanner, IToken token, out uint uiMilliseconds, out bool bOverflow)
        {
            double ms = Parse(scanner, token).TotalMilliseconds;
            bOverflow = ms < 0 || ms > uint.MaxValue;
            uiMilliseconds = bOverflow ? 0 : (uint)ms;
        }

        /// <summary>The nanoseconds of the LTIME literal token (e.g. LTIME#5us); <paramref name="bOverflow"/> when they don't fit 64 bits.</summary>
        public static void GetLDuration(this IScanner scanner, IToken token, out ulong ulNanoseconds, out bool bOverflow)
        {
            TimeSpan duration = Parse(scanner, token);
            bOverflow = duration.Ticks < 0;
            ulNanoseconds = bOverflow ? 0 : (ulong)duration.Ticks * 100;
        }

        static TimeSpan Parse(IScanner scanner, IToken token)
        {
            return new StandIn.ConverterFromIEC().GetDuration(scanner.GetTokenText(token));
        }
    }
}
