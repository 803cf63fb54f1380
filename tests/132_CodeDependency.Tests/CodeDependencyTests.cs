using CodeDependency;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using Xunit;

namespace CodeDependency.Tests
{
    public class CodeDependencyTests
    {
        public class Bag : IDependencyInjectable
        {
            [InjectSingleInstance(Shared = true)]
            public ISharedSingleInstanceProvider<IEngine> EngineProvider { get; private set; }

            public bool Complete { get; private set; }

            public void InjectionComplete()
            {
                Complete = true;
            }
        }

        [Fact]
        public void CreatedValueIsInjectedOnFirstAccessAndRebuiltAfterReset()
        {
            LazyResettable<Bag> lazy = DependencyManager.Create<Bag>();
            Assert.False(lazy.IsValueCreated);

            Bag first = lazy.Value;
            Assert.True(first.Complete);
            Assert.NotNull(first.EngineProvider);
            Assert.Same(first, lazy.Value);

            lazy.Reset();
            Bag second = lazy.Value;
            Assert.NotSame(first, second);
            Assert.True(second.Complete);
        }

        [Fact]
        public void LazyValuesOfInjectableTypesAreRefused()
        {
            Assert.Throws<System.NotSupportedException>(() => DependencyManager.CreateLazyValue(() => new Bag()));
        }
    }
}
