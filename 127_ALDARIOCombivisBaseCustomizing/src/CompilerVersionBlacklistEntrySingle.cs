/*
 * Holds one exact blacklisted version parsed from the version attribute; the comment attribute is
 * only carried in the XML.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ALDARIO.Combivis.Base.Customizing
{
    public class CompilerVersionBlacklistEntrySingle : IVersionFilter
    {
        private Version _version;

        [XmlAttribute("version")]
        public string VersionString
        {
            get { return _version.ToString(4); }
            set { _version = new Version(value); }
        }

        [XmlAttribute("comment")]
        public string Comment { get; set; }

        public bool MatchesVersion(Version version)
        {
            return version == _version;
        }
    }
}
