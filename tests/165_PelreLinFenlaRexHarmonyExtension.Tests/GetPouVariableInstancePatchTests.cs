using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using HarmonyLib;
using PELTELOR.ElreVia.Controls.Controls;
using PelreLin.FenlaRex.HarmonyExtension.GetPouVariableInstancePatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class GetPouVariableInstancePatchTests
    {
        class Failures : TraceListener
        {
            public int Count;
            public override void Fail(string message) => Count++;
            public override void Fail(string message, string detailMessage) => Count++;
            public override void Write(string message) { }
            public override void WriteLine(string message) { }
        }

        /// <summary>
        /// The transpiler looks for the assertion followed directly by the load of argument 4, as in
        /// the host's build. The Debug build here puts a nop after each call, so nothing matches and
        /// the method stays as it is: the assertion still fails, the token is still found.
        /// </summary>
        [Fact]
        public void NextToken_IsFound_AndTheMethodStaysUnchanged_WhenTheAssertionPatternIsAbsent()
        {
            PatchHub.Raise(EventId.UIReady);
            Type tokenMarkerType = AccessTools.TypeByName("PELTELOR.ElreVia.IECTextEditor.TokenMarker");
            object tokenMarker = FormatterServices.GetUninitializedObject(tokenMarkerType);
            var token = new Token(Token.WHITESPACE, 0, 1);
            var next = new Token(Token.TAB, 1, 1);
            Traverse.Create(token).Property("Next").SetValue(next);
            var failures = new Failures();
            Trace.Listeners.Add(failures);
            try
            {
                // No editor control is handed over: the assertion on it fails.
                Assert.Same(next, AccessTools.Method(tokenMarkerType, "GetNextToken").Invoke(tokenMarker, new object[] { null, token, 0, true }));
            }
            finally
            {
                Trace.Listeners.Remove(failures);
            }
            Assert.Equal(1, failures.Count);
            Assert.Equal("GetPouVariableInstancePatch", Assert.Single(Harmony.GetPatchInfo(AccessTools.Method(tokenMarkerType, "GetNextToken")).Transpilers).PatchMethod.DeclaringType.Name);
        }
    }
}
