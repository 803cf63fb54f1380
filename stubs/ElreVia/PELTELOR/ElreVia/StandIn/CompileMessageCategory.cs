// Stand-in of the host (IDE core) type CompileMessageCategory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The message category of the compiler's messages (the "Build" page of the message view), created by its guid.
    /// Every instance is the same category, so the messages one caller adds are seen by another.
    /// </summary>
    [TypeGuid("{97f48d64-a2a3-4856-b640-75c046e37ea9}")]
    public class CompileMessageCategory : IMessageCategory
    {
        public string Text
        {
            get { return "Build"; }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        public override bool Equals(object obj)
        {
            return obj is CompileMessageCategory;
        }

        public override int GetHashCode()
        {
            return typeof(CompileMessageCategory).GetHashCode();
        }
    }
}
