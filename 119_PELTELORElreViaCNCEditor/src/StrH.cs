/*
 * Turns numbers, vectors, position records and polynomials into invariant-culture text. A
 * precision of -1 selects the round-trip "R" format, and any other value selects a "g<prec>"
 * format. StrFromVec and StrFromDs pass their items to StrFromTs, which joins them with ", "
 * between the given opening and closing strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CNCEditor
{
    static class StrH
    {
        public delegate string ToStr<T>(T t);
        private static ToStr<short> hh;

        public static string StrFromDouble(int prec, double d)
        {
            // Doubled braces escape literal braces, so prec 3 yields "{0:g3}" and 3.14159 prints
            // as "3.14".
            string stFmtRound = prec == -1 ? "{0:R}" : String.Format("{{0:g{0}}}", prec);
            return String.Format(NumberFormatInfo.InvariantInfo, stFmtRound, d);
        }

        public static string StrFromPI(int prec, PosInfo pi)
        {
            // Every field uses g<prec> except AUXDATA and SPROFILE, which print as uppercase hex
            // after a 0x prefix.
            string stFmtRound = String.Format("({{0:g{0}}}, {{1:g{0}}}, {{2:g{0}}}, A={{3:g{0}}}, B={{4:g{0}}}, C={{5:g{0}}}, P={{6:g{0}}}, Q={{7:g{0}}}, U={{8:g{0}}}, V={{9:g{0}}}, W={{10:g{0}}}, AUXDATA=0x{{11:X}}, SPROFILE=0x{{12:X}})", prec);
            return String.Format(NumberFormatInfo.InvariantInfo, stFmtRound, pi.X, pi.Y, pi.Z, pi.AA, pi.BB, pi.CC, pi.A1, pi.A2, pi.A3, pi.A4, pi.A5, pi.AUXDATA, pi.SPROFILE);
        }

        public static string StrFromVec(int prec, PELTELOR.ElreVia.CNCFBInstance.IVector3 v)
        {
            return StrFromDs(prec, new[] { v.X, v.Y, v.Z }, "(", ")");
        }
        
        /// <summary>
        /// Coefficients in ds run from the highest power down to the constant. Zero terms are
        /// dropped, and the first printed term shows only a minus sign while later terms get "+ "
        /// or "- ". A coefficient whose text is "1" is omitted except on the constant, so {1, 0,
        /// -2.5} with "x" gives "x² - 2.5", and an all-zero array prints "0".
        /// </summary>
        public static string PolyStr(int prec, String stX, double[] ds)
        {
            Trace.Assert(ds.Length > 0);
            StringBuilder sb = new StringBuilder();
            string stFmt = prec == -1 ? "R" : String.Format("g{0}", prec);
            // bP stays true until a term has been printed. It suppresses the leading plus and lets
            // the constant print when every higher term was zero.
            bool bP = true;
            int nPower = ds.Length - 1;
            foreach ( double d in ds )
            {
                if (d != 0 || nPower == 0 && bP)
                {
                    char sgn = d < 0 ? '-' : '+';
                    if (sgn == '-' || !bP)
                        sb.Append(sgn);
                    if (!bP)
                        sb.Append(' ');
                    double d_a = Math.Abs(d);
                    String stD = d_a.ToString(stFmt, NumberFormatInfo.InvariantInfo);
                    // The check is on the formatted text, so with prec 2 a coefficient of 1.04
                    // also formats as "1" and is dropped.
                    if (stD != "1" || nPower == 0)
                        sb.Append(stD);
                    switch ( nPower )
                    {
                        case 0:
                            break;
                        case 1:
                            sb.AppendFormat(" {0} ", stX);
                            break;
                        case 2:
                            sb.AppendFormat(" {0}² ", stX);
                            break;
                        case 3:
                            sb.AppendFormat(" {0}³ ", stX);
                            break;
                        default:
                            sb.AppendFormat(" {0}^{1} ", stX, nPower);
                            break;
                    }
                    bP = false;
                }
                --nPower;
            }
            return sb.ToString().Trim();
        }

        public static string StrFromDs(int prec, IEnumerable<double> ds, string stKlauf, string stKlzu)
        {
            Trace.Assert(prec >= -1);
            string stFmt = prec == -1 ? "R" : String.Format("g{0}", prec);
            return StrFromTs<double>(ds, stKlauf, stKlzu, delegate(double d) { return d.ToString(stFmt, NumberFormatInfo.InvariantInfo); });
        }
        public static string StrFromSs(IEnumerable<short> xs, string stKlauf, string stKlzu)
        {
            return StrFromTs<short>(xs, stKlauf, stKlzu, delegate(short i) { return i.ToString(); } );
        }

        /// <summary>
        /// An empty sequence yields just the two bracket strings, for example "()".
        /// </summary>
        public static string StrFromTs<T>(IEnumerable<T> ts, string stKlauf, string stKlzu, ToStr<T> tos)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(stKlauf);
            bool bFirst = true;
            foreach (T t in ts)
            {
                if (!bFirst)
                    sb.Append(", ");
                else
                    bFirst = false;
                sb.Append(tos(t));
            }
            sb.Append(stKlzu);
            return sb.ToString();
        }
    }
}
