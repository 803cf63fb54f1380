using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Xunit;

namespace PELTELOR.ElreVia.ScriptDriverSymbolConfigObject.Tests
{
    public class ScriptSymbolConfigObjectTests
    {
        class ScriptObject : IScriptObject
        {
            public int handle { get { return 0; } }

            public System.Guid guid { get { return System.Guid.Empty; } }

            public IScriptObjectExtender Extender { get { return null; } }
        }

        class SymbolConfigObject : ScriptSymbolConfigObjectBaseObject
        {
            public SymbolConfigObject(IScriptObject baseObject) : base(baseObject) { }
        }

        class SymbolConfigSet : ScriptSymbolConfigObjectBaseObject
        {
            public SymbolConfigSet(IScriptObject baseObject) : base(baseObject) { }
        }

        [Fact]
        public void WrappersAreEqualOnlyForTheSameKindAroundTheSameObject()
        {
            var scriptObject = new ScriptObject();

            Assert.Equal(new SymbolConfigObject(scriptObject), new SymbolConfigObject(scriptObject));
            Assert.Equal(new SymbolConfigObject(scriptObject).GetHashCode(), new SymbolConfigObject(scriptObject).GetHashCode());
            Assert.NotEqual<ScriptSymbolConfigObjectBaseObject>(new SymbolConfigObject(scriptObject), new SymbolConfigSet(scriptObject));
            Assert.NotEqual(new SymbolConfigObject(scriptObject), new SymbolConfigObject(new ScriptObject()));
        }
    }
}
