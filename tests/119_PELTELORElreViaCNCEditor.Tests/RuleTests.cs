using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace CNCEditor.Tests
{
    /// <summary>Rules of the G-code decoding that the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>The program (beside CNC settings) as the host holds it, and the messages of decoding it.</summary>
        static CNCObject Program(Host host, string stGCode, out List<ICNCMessage> messages)
        {
            host.AddWithFactory(Host.CNC_SETTINGS_FACTORY, Guid.Empty, "CNC_Settings");
            Guid guid = host.AddWithFactory(Host.CNC_OBJECT_FACTORY, Guid.Empty, "Path");
            var cnc = (CNCObject)host.Read(guid).Object;
            cnc.ASCIIRepresentation = stGCode;
            messages = cnc.SourceObject.RebuildQueue().ToList();
            return cnc;
        }

        [Fact]
        public void G91_MakesThePositionsOfTheFollowingSentencesRelative()
        {
            using (var host = new Host())
            {
                CNCObject cnc = Program(host, "N10 G01 X10 Y5 F100\nN20 G91\nN30 G01 X10\nN40 G01 Y-5\n", out var messages);

                var lines = cnc.SourceObject.Queue.Where(gi => gi.MOVTYP == 1).ToList();
                Assert.DoesNotContain(messages, m => m.Severity == CNCMessageSeverity.ERROR);
                Assert.Equal(3, lines.Count);
                Assert.Equal(20, lines[1].DEST_POS.X, 6);
                Assert.Equal(5, lines[1].DEST_POS.Y, 6);
                Assert.Equal(0, lines[2].DEST_POS.Y, 6);
            }
        }

        [Fact]
        public void G02_WithACentreMakesAClockwiseArcEndingAtTheTarget()
        {
            using (var host = new Host())
            {
                CNCObject cnc = Program(host, "N10 G01 X10 Y0 F100\nN20 G02 X20 Y0 I5 J0\n", out var messages);

                IGeoInfo arc = cnc.SourceObject.Queue.Single(gi => gi.MOVTYP == 2);
                Assert.DoesNotContain(messages, m => m.Severity == CNCMessageSeverity.ERROR);
                Assert.Equal(20, arc.DEST_POS.X, 6);
                Assert.Equal(0, arc.DEST_POS.Y, 6);
                Assert.Equal(Math.PI * 5, arc.LENGTH, 4);
            }
        }

        [Fact]
        public void G02_AFullTurnByAngle_PlacesASwitchAtItsFractionOfTheTurn()
        {
            using (var host = new Host())
            {
                CNCObject cnc = Program(host, "N10 G01 X10 Y0 F100\nN20 G02 X10 Y0 I5 J0 K360 H1 O0.5\n", out var messages);

                IGeoInfo turn = cnc.SourceObject.Queue.Single(gi => gi.MOVTYP == 2);
                Assert.DoesNotContain(messages, m => m.Severity == CNCMessageSeverity.ERROR);
                Assert.Equal(1, turn.HELPID[0]);
                Assert.Equal(0.5, turn.HELPPOS[0], 6);
            }
        }

        [Fact]
        public void GCodeFromQueue_In2DMode_KeepsTheZProfileWhenTheActiveProfilesAreListed()
        {
            using (var host = new Host())
            {
                CNCObject cnc = Program(host, "N10 G01 X10 Y0 F100 S7\nN20 G01 X20 S-7 S3\n", out var messages);
                Assert.Equal(4, cnc.SourceObject.Queue.Last(gi => gi.MOVTYP == 1).START_POS.SPROFILE);

                var sb = new System.Text.StringBuilder();
                ((CNCDin66025Object)cnc.SourceObject).GCodeFromQueue(sb, cnc.SourceObject.Queue);
                cnc.ASCIIRepresentation = sb.ToString();
                messages = cnc.SourceObject.RebuildQueue().ToList();

                Assert.DoesNotContain(messages, m => m.Severity == CNCMessageSeverity.ERROR);
                Assert.Equal(4, cnc.SourceObject.Queue.Last(gi => gi.MOVTYP == 1).START_POS.SPROFILE);
            }
        }

        [Fact]
        public void UnknownGCode_IsAnErrorOfItsLine()
        {
            using (var host = new Host())
            {
                CNCObject cnc = Program(host, "N10 G01 X10 Y0 F100\nN20 G77 X20\n", out var messages);

                ICNCMessage error = messages.First(m => m.Severity == CNCMessageSeverity.ERROR);
                Assert.StartsWith("line 2,", cnc.GetPositionText(error.Position));
            }
        }
    }
}
