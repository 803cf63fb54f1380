// Stand-in of the host (IDE core) type InputEventInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An input event a visual element can react to.</summary>
    public class InputEventInfo
    {
        public InputEventInfo(string stEvent, string stDisplayName, string stDescription)
        {
            Event = stEvent;
            DisplayName = stDisplayName;
            Description = stDescription;
        }

        public string Event { get; }

        /// <summary>The name shown for the event, or null to show the event itself.</summary>
        public string DisplayName { get; }

        public string Description { get; }
    }
}
