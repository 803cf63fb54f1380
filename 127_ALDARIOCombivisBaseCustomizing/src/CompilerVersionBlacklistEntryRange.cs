/*
 * Blacklists an inclusive span of versions. Both ends are read from XML attributes and converted
 * to Version when set.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ALDARIO.Combivis.Base.Customizing
{
    public class CompilerVersionBlacklistEntryRange : IVersionFilter
    {
        private Version _versionStart;
        private Version _versionEnd;

        [XmlAttribute("versionStart")]
        public string VersionStartString
        {
            // Writing a value back needs four parts: ToString(4) throws for a value parsed from
            // fewer parts, such as "1.2".
            get { return _versionStart.ToString(4); }
            set { _versionStart = new Version(value); }
        }

        [XmlAttribute("versionEnd")]
        public string VersionEndString
        {
            get { return _versionEnd.ToString(4); }
            set { _versionEnd = new Version(value); }
        }

        [XmlAttribute("comment")]
        public string Comment { get; set; }

        public bool MatchesVersion(Version version)
        {
            return _versionStart <= version && _versionEnd >= version;
        }
    }
}
