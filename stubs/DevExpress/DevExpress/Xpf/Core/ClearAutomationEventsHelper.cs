// Stand-in of the control suite's switch for clearing UI automation events (DevExpress.Xpf.Core): only remembered; nothing reads it here.
namespace DevExpress.Xpf.Core
{
    public static class ClearAutomationEventsHelper
    {
        public static bool IsEnabled { get; set; } = true;
    }
}
