using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Safety.ParameterView;
using Xunit;

namespace PELTELOR.ElreVia.SafetyParameterControl.Tests
{
    /// <summary>
    /// The native parameter view library (SPTWin32Ctrl.dll, loaded through Kernel32) can't be had here, so the
    /// binding's job is followed to its refusal: the call reports the error through the engine and gives sptrOSEXCEPTION.
    /// </summary>
    public class ParameterViewTests
    {
        class RecordingMessageService : IMessageService
        {
            public readonly List<string> Errors = new List<string>();
            public void Error(string stMessage) { Errors.Add(stMessage); }
            public void Warning(string stMessage) { }
            public void Information(string stMessage) { }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { throw new NotSupportedException(); }
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { throw new NotSupportedException(); }
        }

        [Fact]
        public void OpenBlob_WithoutTheNativeLibrary_ReportsAndReturnsOsException()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            var messages = new RecordingMessageService();
            ((IEngine2)SystemInstances.Engine).SetMessageService(messages);
            Type binding = typeof(SPTResult).Assembly.GetType("PELTELOR.ElreVia.Safety.ParameterView.ParameterViewDLLDynamic");
            var args = new object[] { "device.sdd", "device.cud", "params", new IntPtr(7) };

            object result = binding.GetMethod("sptrSOpenBlob").Invoke(null, args);

            Assert.Equal(SPTResult.sptrOSEXCEPTION, result);
            Assert.Equal(new IntPtr(7), args[3]);
            Assert.Single(messages.Errors);
        }
    }
}
