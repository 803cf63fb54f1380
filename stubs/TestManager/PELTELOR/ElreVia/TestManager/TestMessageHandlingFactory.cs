// Stand-in of the host's test manager plug-in (type TestMessageHandlingFactory): a plain replacement so the test drivers compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>Creates the message patterns a driver's message service answers prompts with.</summary>
    [TypeGuid("{AD5026D1-1B61-4541-B3DC-A2BB0F333325}")]
    public class TestMessageHandlingFactory : ITestMessageHandlingFactory
    {
        public ISubControl CreateSubControl() => new SubControl();

        public ISubControls CreateSubControls() => new SubControls();

        public IMessagePattern CreateMessagePattern() => new MessagePattern();

        public IMessagePatterns CreateMessagePatterns() => new MessagePatterns();
    }
}
