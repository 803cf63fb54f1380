using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter.Tests
{
    /// <summary>
    /// The interpreter is the system instance the running program creates; the application it reads
    /// is declared in the stand-in language model (there is no compiler) with the values the
    /// controller holds.
    /// </summary>
    public class OnlineExpressionInterpreterTests
    {
        readonly IOnlineExpressionInterpreter2 _interpreter;
        readonly CompiledApplication _app;

        public OnlineExpressionInterpreterTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            _interpreter = (IOnlineExpressionInterpreter2)ComponentManager.Singleton.GetSystemInstance<IOnlineExpressionInterpreter>();
            var languageModel = (StandIn.LanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
            string stName = "App" + Guid.NewGuid().ToString("N");
            _app = languageModel.AddCompiledApplication(Guid.NewGuid(), stName);
            _app.SetVariable("PLC_PRG.a", TypeClass.INT, (short)5);
            _app.SetVariable("PLC_PRG.b", TypeClass.INT, (short)3);
            _app.SetVariable("PLC_PRG.sName", TypeClass.STRING, "Hello");
        }

        /// <summary>A watch expression follows the controller's values: a new value is reported and evaluated.</summary>
        [Fact]
        public void WatchExpression_IsEvaluatedOverTheOnlineValues_AndFollowsThem()
        {
            IOnlineExpression expression = _interpreter.Parse(_app.ApplicationGuid, "", "PLC_PRG.a + PLC_PRG.b * 2");
            int nChanged = 0;
            expression.Changed += e => nChanged++;

            Assert.Equal(TypeClass.INT, expression.ResultingType);
            Assert.Equal(11L, expression.Value);
            Assert.Equal(VarRefState.Ok, expression.State);

            _app.SetVariable("PLC_PRG.b", TypeClass.INT, (short)-4);
            Assert.Equal(1, nChanged);
            Assert.Equal(-3L, expression.Value);
        }

        /// <summary>A watch that has no value yet on the first read is evaluated once its value arrives.</summary>
        [Fact]
        public void WatchExpression_FollowsAValueThatArrivesAfterTheFirstRead()
        {
            _app.SetVariable("PLC_PRG.c", TypeClass.INT, null);
            IOnlineExpression expression = _interpreter.Parse(_app.ApplicationGuid, "", "PLC_PRG.c + 1");
            try { _ = expression.Value; } catch (OnlineExpressionException) { }

            _app.SetVariable("PLC_PRG.c", TypeClass.INT, (short)4);

            Assert.Equal(5L, expression.Value);
        }

        /// <summary>Names the application does not know get the instance path (without the application name) in front.</summary>
        [Fact]
        public void ExpressionInAnInstance_IsQualifiedWithTheInstancePath()
        {
            IOnlineExpression expression = _interpreter.Parse(_app.ApplicationGuid, _app.Name + ".PLC_PRG", "a > b");

            Assert.Equal(TypeClass.BOOL, expression.ResultingType);
            Assert.Equal(true, expression.Value);
        }

        /// <summary>Calls of the standard string functions are typed by the part's provider and evaluated over their online inputs.</summary>
        [Fact]
        public void StringFunction_IsTypedAndEvaluated()
        {
            IOnlineExpression expression = _interpreter.Parse(_app.ApplicationGuid, "", "LEN(PLC_PRG.sName) + 1");

            Assert.Equal(TypeClass.INT, expression.ResultingType);
            Assert.Equal(6L, expression.Value);
        }

        /// <summary>A flow expression over a local variable that only the caller's provider knows.</summary>
        [Fact]
        public void FlowExpression_TakesLocalVariablesFromTheProvider()
        {
            var provider = new LocalVariables { Value = 7 };
            OnlineExpressionException ex;
            IOnlineExpression expression = _interpreter.Parse(_app.ApplicationGuid, "", "nLocal + PLC_PRG.a", TypeClass.UserDefined, provider, out ex);

            Assert.Null(ex);
            Assert.Equal("nLocal", provider.Asked);
            Assert.Equal(12L, expression.Value);
        }

        /// <summary>A result type asked for that is narrower than the computed one cuts the value to that type.</summary>
        [Fact]
        public void ResultType_CutsTheValueToTheTypeAskedFor()
        {
            _app.SetVariable("PLC_PRG.a", TypeClass.INT, (short)100);
            IOnlineExpression expression = _interpreter.Parse(_app.ApplicationGuid, "", "PLC_PRG.a * 1000", TypeClass.INT);

            Assert.Equal((long)unchecked((short)100000), expression.Value);
        }

        [Fact]
        public void UnknownVariable_FailsToTypify()
        {
            var ex = Assert.Throws<OnlineExpressionException>(() => _interpreter.Parse(_app.ApplicationGuid, "", "PLC_PRG.nosuch + 1"));

            Assert.Equal("Failed to determine the type of expression 'PLC_PRG.nosuch + 1'.", ex.Message);
        }

        [Fact]
        public void SyntaxError_IsReported()
        {
            var ex = Assert.Throws<OnlineExpressionException>(() => _interpreter.Parse(_app.ApplicationGuid, "", "PLC_PRG.a +"));

            Assert.Equal("Syntax errors in expression 'PLC_PRG.a +'.", ex.Message);
        }

        /// <summary>Calls other than of the standard library cannot be evaluated online.</summary>
        [Fact]
        public void CallOfAUserFunction_IsNotSupported()
        {
            OnlineExpressionException ex;
            _interpreter.Parse(_app.ApplicationGuid, "", "MyFunc(PLC_PRG.a)", TypeClass.UserDefined, new LocalVariables(), out ex);

            Assert.Equal(OnlineExpressionExceptionType.UnsupportedOperator, ex.ExceptionType);
            Assert.Equal("Call Not Supported", ex.Message);
        }

        /// <summary>A caller's provider of local variables (as graphical editors give): it knows nLocal.</summary>
        class LocalVariables : IOnlineVarRefProvider2, IOnlineVarRefCreateArgumentsFactory, IOnlineVarRefCreateArguments, IOnlineVarRef
        {
            string _stName;
            public object Value { get; set; }
            public string Asked { get; private set; }

            public IOnlineVarRefCreateArgumentsFactory GetFactory() => this;
            public IOnlineVarRefCreateArguments CreateInstance(string stExpression) => new LocalVariables { _stName = stExpression };
            public IOnlineVarRef GetVarRef(IOnlineVarRefCreateArguments arguments)
            {
                Asked = Asked ?? ((LocalVariables)arguments)._stName;
                return ((LocalVariables)arguments)._stName == "nLocal" ? this : null;
            }

            public IExpression Expression => null;
            public VarRefState State => VarRefState.Ok;
            public event OnlineVarRefEventHandler Changed { add { } remove { } }
            public void SuspendMonitoring() { }
            public void ResumeMonitoring() { }
            public void Release() { }
            public bool Forced => false;
            public System.DateTime Timestamp => System.DateTime.MinValue;
            public byte[] RawValue => null;
            public object PreparedValue { get; set; }
        }
    }
}
