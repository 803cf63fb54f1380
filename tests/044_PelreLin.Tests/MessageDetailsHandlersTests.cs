using System;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.MessageDetailsHandlers;
using Xunit;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>The message details handlers of 044: the compiler's message 521 (a library of an unknown compiler version) gets a menu.</summary>
    public class MessageDetailsHandlersTests
    {
        static readonly Guid HANDLER_FACTORY = new Guid("{030ABA3C-8020-4BE7-942E-88B8E8BFD214}");

        /// <summary>A compiler message with a number.</summary>
        class CompilerMessage : IMessage4
        {
            internal CompilerMessage(uint? number, string text) { Number = number; Text = text; }
            public string Text { get; }
            public Severity Severity => Severity.Error;
            public int ProjectHandle => -1;
            public Guid ObjectGuid => Guid.Empty;
            public long Position => 0;
            public short PositionOffset => 0;
            public short Length => 0;
            public Color FontColor => Color.Black;
            public MessageDetailsHandler DetailsHandler { get; set; }
            public object DetailsHandlerData => null;
            public Icon Icon => null;
            public uint? Number { get; }
            public string Prefix => "C";
        }

        /// <summary>The message category of the family, as the component model hands it to 044.</summary>
        class Category : IDependencyInjectable
        {
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IMessageCategory> Provider { get; private set; }
            public void InjectionComplete() { }
        }

        [Fact]
        public void AfterACompile_TheUnknownCompilerVersionMessage_IsReplacedByOneWithADetailsMenu()
        {
            HostD.Start();
            var category = new Category();
            ComponentModel.Singleton.InjectDependencies(category, typeof(Category));
            IMessageStorage storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
            storage.ClearMessages(category.Provider.Value);
            storage.AddMessage(category.Provider.Value, new CompilerMessage(520, "another message"));
            storage.AddMessage(category.Provider.Value, new CompilerMessage(521, "The library was compiled with an unknown compiler version."));

            ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().Compile(Guid.NewGuid());

            IMessage[] messages = storage.GetMessages(category.Provider.Value);
            Assert.Equal(new[] { "another message", "The library was compiled with an unknown compiler version." }, messages.Select(m => m.Text));
            Assert.IsType<CompilerMessage>(messages[0]);
            Assert.IsNotType<CompilerMessage>(messages[1]);
            Assert.NotNull(((IMessage3)messages[1]).DetailsHandler);
            Assert.Equal(521u, Assert.IsAssignableFrom<IMessage4>(messages[1]).Number);
        }

        [Fact]
        public void OnlyMessage521WithoutAHandlerOfItsOwn_IsHandled()
        {
            HostD.Start();
            var factory = ComponentManager.Singleton.CreateInstance<IMessageDetailsHandlerFactory>(HANDLER_FACTORY);

            Assert.Single(factory.GetMessageDetailsHandlers<IDiaMessageDetailsHandler>(new CompilerMessage(521, "unknown compiler version")));
            Assert.Empty(factory.GetMessageDetailsHandlers<IDiaMessageDetailsHandler>(new CompilerMessage(null, "no number")));
            Assert.Empty(factory.GetMessageDetailsHandlers<IDiaMessageDetailsHandler>(new CompilerMessage(521, "own handler") { DetailsHandler = (m, d) => { } }));
        }
    }
}
