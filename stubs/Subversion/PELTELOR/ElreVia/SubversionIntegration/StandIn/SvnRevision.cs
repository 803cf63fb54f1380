// Stand-in of the host's Subversion integration plug-in (type SvnRevision): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>A revision: a number, a time, or a named one (head, base, working, ...).</summary>
    public class SvnRevision : ISvnRevision
    {
        public SvnRevision(SvnRevisionType type, long nRevision = -1, DateTime time = default(DateTime))
        {
            RevisionType = type;
            Revision = nRevision;
            Time = time;
        }

        public SvnRevisionType RevisionType { get; }

        public long Revision { get; }

        public DateTime Time { get; }

        public bool IsExplicit => RevisionType == SvnRevisionType.Number || RevisionType == SvnRevisionType.Time;

        public bool RequiresWorkingCopy => RevisionType == SvnRevisionType.Base || RevisionType == SvnRevisionType.Working || RevisionType == SvnRevisionType.Committed || RevisionType == SvnRevisionType.Previous;

        /// <summary>The text of the revision in command parameters: its number, a time in braces (ISO 8601), or its name in capitals.</summary>
        public string DisplayString
        {
            get
            {
                switch (RevisionType)
                {
                    case SvnRevisionType.Number: return Revision.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    case SvnRevisionType.Time: return "{" + Time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", System.Globalization.CultureInfo.InvariantCulture) + "}";
                    default: return RevisionType.ToString().ToUpperInvariant();
                }
            }
        }

        /// <summary>Reads the text that DisplayString gives.</summary>
        public static SvnRevision Parse(string stText)
        {
            if (stText == null)
                throw new ArgumentNullException("stText");
            string st = stText.Trim();
            long n;
            if (long.TryParse(st, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out n))
                return new SvnRevision(SvnRevisionType.Number, n);
            if (st.StartsWith("{") && st.EndsWith("}"))
            {
                DateTime time;
                if (DateTime.TryParse(st.Substring(1, st.Length - 2), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out time))
                    return new SvnRevision(SvnRevisionType.Time, -1, DateTime.SpecifyKind(time, DateTimeKind.Utc));
            }
            SvnRevisionType type;
            if (st.Length > 0 && st.All(char.IsLetter) && Enum.TryParse(st, true, out type) && type != SvnRevisionType.Number && type != SvnRevisionType.Time && type != SvnRevisionType.None)
                return new SvnRevision(type);
            throw new FormatException(string.Format("\"{0}\" is no revision: a number, a time in braces or HEAD, BASE, COMMITTED, PREVIOUS, WORKING are expected.", stText));
        }

        public bool Equals(ISvnRevision other)
        {
            return other != null && other.RevisionType == RevisionType && other.Revision == Revision && other.Time == Time;
        }

        public override bool Equals(object obj) => Equals(obj as ISvnRevision);

        public override int GetHashCode() => RevisionType.GetHashCode() ^ Revision.GetHashCode() ^ Time.GetHashCode();

        public override string ToString() => DisplayString;
    }
}
