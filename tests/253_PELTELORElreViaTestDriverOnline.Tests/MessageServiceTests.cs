using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestDriverOnline;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;
using Xunit;

// The tests of the driver and of its message service start the one host of the process: they run one after the other.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestDriverOnline.Tests
{
    public class MessageServiceTests
    {
        static readonly Lazy<IEngine> s_engine = new Lazy<IEngine>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return SystemInstances.Engine;
        });

        [Fact]
        public void TheReplacementServiceAnswersAnExpectedPrompt_ForwardsNothingOfIt_AndCheckReportsTheExpectedMessageNeverShown()
        {
            IEngine engine = s_engine.Value;
            IMessageService original = engine.MessageService;
            GenericMessageService service = GenericMessageService.Create(engine);
            service.ExpectedMessages.Add(new MessagePattern { Type = MessageType.Prompt, MessageKey = "QueryDownload", Result = PromptResult.Yes });
            service.ExpectedMessages.Add(new MessagePattern { Type = MessageType.Prompt, MessageKey = "QueryInitPersGvl", Result = PromptResult.No });
            service.Install(null, false);
            try
            {
                Assert.IsAssignableFrom<IMessageService3>(engine.MessageService);
                Assert.Equal(PromptResult.Yes, ((IMessageService3)engine.MessageService).Prompt("Download?", PromptChoice.YesNo, PromptResult.No, "QueryDownload"));
                var ex = Assert.Throws<TestFailedException>(() => service.Check());
                Assert.Contains("QueryInitPersGvl", ex.Message);
                Assert.DoesNotContain("QueryDownload", ex.Message);
            }
            finally
            {
                service.Uninstall();
            }
            Assert.Same(original, engine.MessageService);
        }

        [Fact]
        public void ChangingTheExpectedMessagesOfAnInstalledService_IsRefused()
        {
            GenericMessageService service = GenericMessageService.Create(s_engine.Value);
            service.Install(null, false);
            try
            {
                Assert.Throws<InvalidOperationException>(() => service.TimeoutMs = 100);
            }
            finally
            {
                service.Uninstall();
            }
        }
    }
}
