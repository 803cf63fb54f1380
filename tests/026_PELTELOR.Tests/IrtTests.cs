using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.IRTPlanning;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>The IRT planning output (a file the test writes) mapped onto the IRT data of the stations.</summary>
    public class IrtTests
    {
        [Fact]
        public void ThePlanningOutputGivesEachStationItsFramesPortsAndRedPeriods()
        {
            string path = Path.Combine(Path.GetTempPath(), "irt026-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, @"<IRT_PlanningOutput>
  <Messages><Message MsgId=""32769"" Length=""40"" Reduction=""2"" Phase=""1"" /><Message MsgId=""32770"" Length=""20"" Reduction=""1"" Phase=""1"" /><Message MsgId=""32771"" Length=""60"" Reduction=""1"" Phase=""1"" /></Messages>
  <SwitchTypes><SwitchType Name=""T1""><Ports><Port Nr=""0"" RxDelay=""300"" TxDelay=""200"" /><Port Nr=""1"" RxDelay=""310"" TxDelay=""210"" /></Ports></SwitchType></SwitchTypes>
  <Topology><Switches><Switch Name=""drive-a"" Type=""T1"" /></Switches></Topology>
  <Switches>
    <Switch Name=""drive-a"">
      <RxPort Nr=""0""><LineRxDelay Delay=""120"" /><Msg MsgId=""32770"" Time=""5000"" Local=""true"" TxPorts=""0"" /><Msg MsgId=""32771"" Time=""6000"" Local=""false"" TxPorts=""1"" /></RxPort>
      <TxLocal MsgId=""32769"" Time=""1000"" TxPorts=""0"" />
      <RedBeginEndGroup Nr=""1""><RxPeriodGroup Nr=""0"" Start=""0"" End=""10000"" Phase=""1 3"" /><TxPeriodGroup Nr=""0"" Start=""100"" End=""9000"" Phase=""2"" /></RedBeginEndGroup>
    </Switch>
  </Switches>
</IRT_PlanningOutput>");
            try
            {
                var station = Assert.Single(new IRTOutputInterpreter { OutputFilePath = path }.InterpretOutputFile());

                Assert.Equal("drive-a", station.StationName);
                Assert.Equal(2u, station.GlobalIRTData.NumberOfPorts);
                Assert.Equal(new uint[] { 120, 0 }, station.GlobalIRTData.PortDelays.Select(d => d.MaxLineRxDelay));
                // Received for the station itself: bit 0; forwarded to port index 1: bit 2; sent by the station on port index 0: bit 1.
                Assert.Equal(new[] { "32770:1:1", "32771:1:4", "32769:0:2" }, station.FrameData.Select(f => f.FrameID + ":" + f.RxPort + ":" + f.TxPortGroup.TxPortGroupArray[0]));
                Assert.Equal(2, station.FrameData.Single(f => f.FrameID == 32769).ReductionRatio);
                Assert.Equal(32769, station.BeginEndData.StartOfRedFrameID);
                Assert.Equal(32771, station.BeginEndData.EndOfRedFrameID);
                var group = station.BeginEndData.RedBeginEndGroup.Single().BeginEndAssignments.Single();
                Assert.Equal(5u, group.RxBeginEndAssignment.Phases);
                Assert.Equal(2u, group.TxBeginEndAssignment.Phases);
            }
            finally { File.Delete(path); }
        }
    }
}
