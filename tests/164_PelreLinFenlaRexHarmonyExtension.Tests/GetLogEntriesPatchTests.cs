using System;
using System.Collections.Generic;
using System.IO;
using HarmonyLib;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PelreLin.FenlaRex.HarmonyExtension.HideFoETaskPatch;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.Tests
{
    public class GetLogEntriesPatchTests
    {
        [Fact]
        public void LogRefreshTimer_CatchesEveryError()
        {
            PatchHub.Raise(EventId.UIReady);
            var service = new LogPageService(() => throw new IOException("The device closed the connection."));

            AccessTools.Method(typeof(LogPageService), "_timer_Tick").Invoke(service, new object[] { null, EventArgs.Empty });

            Assert.Empty(service.LogEntries);
        }
    }
}
