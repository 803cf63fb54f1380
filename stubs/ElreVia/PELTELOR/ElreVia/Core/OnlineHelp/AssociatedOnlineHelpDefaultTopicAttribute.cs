// Stand-in of the host (IDE core) type AssociatedOnlineHelpDefaultTopicAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.OnlineHelp
{
    /// <summary>Names the help topic of an assembly's commands and dialogs that have none of their own.</summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public class AssociatedOnlineHelpDefaultTopicAttribute : Attribute
    {
        public AssociatedOnlineHelpDefaultTopicAttribute(string stUrl)
        {
            Url = stUrl;
        }

        public string Url { get; }
    }
}
