// Stand-in of the host (IDE core) type AssociatedOnlineHelpTopicAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    /// <summary>Names the help topic of a dialog or command (shown on F1 by the real host).</summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = true)]
    public class AssociatedOnlineHelpTopicAttribute : Attribute
    {
        public AssociatedOnlineHelpTopicAttribute(string stTopic)
        {
            Topic = stTopic;
        }

        public string Topic { get; }

        /// <summary>The topic as a help address (e.g. "file.chm::/page.htm").</summary>
        public string Url
        {
            get { return Topic; }
        }
    }
}
