using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using Xunit;

namespace DeviceEditorJ1939.Tests
{
    [Collection("Program")]
    public class FaultTests
    {
        static readonly Guid EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
        static readonly Guid EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");

        static ConfigSignal Signal(ushort usBitSize, ushort usBitPos, bool bConversion = false, double dScaling = 1, double dOffset = 0, J1939Datatype type = J1939Datatype.UNSIGNED, bool bBigEndian = false)
        {
            return new ConfigSignal { usBitSize = usBitSize, Link = new Signal.PGLink { BitPos = usBitPos }, EnableConversion = bConversion, dScaling = dScaling, dOffset = dOffset, eDatatype = type, bBigEndian = bBigEndian, sName = "S" + usBitPos };
        }

        static ConfigParameterGroup Group(bool bTx, uint uiPgn, ushort usLength, params ConfigSignal[] signals)
        {
            var pg = new ConfigParameterGroup(bTx) { uiPGN = uiPgn, usLength = usLength, sName = "PG" + uiPgn };
            pg.SignalList.AddRange(signals);
            return pg;
        }

        [Fact]
        public void TheChannelTypeOfASignalFollowsItsSizeAndConversion()
        {
            Assert.Equal("std:BIT", Signal(1, 0).IOChannelDataType);
            Assert.Equal("localTypes:J1939_BITFIELD5", Signal(5, 0).IOChannelDataType);
            Assert.Equal("localTypes:J1939_BYTEARRAY2", Signal(12, 0).IOChannelDataType);
            Assert.Equal("std:ARRAY [0..8] OF BYTE", Signal(70, 0).IOChannelDataType);
            Assert.Equal(string.Empty, Signal(70, 0, true).IOChannelDataType);
            Assert.Equal("std:BOOL", Signal(1, 0, true).IOChannelDataType);
            // 0..65535 shifted by -1000 needs a signed type beyond INT; a fraction of a scaling needs REAL.
            Assert.Equal("std:DINT", Signal(16, 0, true, 1, -1000).IOChannelDataType);
            Assert.Equal("std:SINT", Signal(8, 0, true, type: J1939Datatype.SIGNED).IOChannelDataType);
            Assert.Equal("std:REAL", Signal(16, 0, true, 0.125).IOChannelDataType);
            Assert.Equal(TypeClass.REAL, Signal(16, 0, true, 0.125).IOChannelTypeClass);
        }

        [Fact]
        public void ASignalMustFitIntoTheDataLengthOfItsGroup()
        {
            // Little endian: start + length - 1 below 8 * length. Big endian: the length at most the bits from the start bit
            // to its byte's end plus the bits of the bytes before (start 26: 24 + 8 - 2).
            var pg = Group(false, 65262, 8, Signal(4, 60), Signal(6, 59), Signal(14, 26, bBigEndian: true), Signal(7, 2, bBigEndian: true));
            List<IJ1939Error> errors = pg.CheckConsistency(-1, Guid.Empty, false, new List<ConfigParameterGroup> { pg }, true);

            List<IJ1939Error> tooLong = errors.Where(e => e.Text.Contains("does not fit")).ToList();
            Assert.Equal(new[] { "S59", "S2" }, tooLong.Select(e => e.Text.Split('\'')[3]));
            Assert.All(tooLong, e => Assert.Equal(Severity.Warning, e.Severity));
            Assert.Equal(2, errors.Count(e => e.Text.Contains("overlaps")));
        }

        [Fact]
        public void AGroupSentTwiceToOneDestinationIsAnErrorOfTheLocalDeviceOnly()
        {
            var first = Group(true, 65262, 8);
            var second = Group(true, 65262, 8);
            var third = Group(true, 61184, 8);
            var all = new List<ConfigParameterGroup> { first, second, third };

            Assert.Equal(Severity.Error, Assert.Single(first.CheckConsistency(-1, Guid.Empty, false, all, true)).Severity);
            Assert.Empty(first.CheckConsistency(-1, Guid.Empty, false, all, false));
            // A peer to peer group to another destination, or a disabled one, is no second definition.
            third.uiPGN = 61184;
            third.TxSettings.byDestination = 7;
            Assert.Empty(third.CheckConsistency(-1, Guid.Empty, false, new List<ConfigParameterGroup> { third, Group(true, 61184, 8) }, true));
            second.Enabled = false;
            Assert.Empty(first.CheckConsistency(-1, Guid.Empty, false, all, true));
        }

        [Fact]
        public void ThePgnOfAGroupStaysInRange_AndKeepsItsTypeWhereOtherTypesAreNotSupported()
        {
            var pg = Group(true, 65262, 8);
            Assert.Equal(0xFF, pg.TxSettings.byDestination);

            Assert.Throws<ArgumentOutOfRangeException>(() => pg.PropertyList[ConfigParameterGroup.PGN_ID].Value = 0x40000u);
            pg.SupportOtherPgTypes = false;
            Assert.Throws<ArgumentException>(() => pg.PropertyList[ConfigParameterGroup.PGN_ID].Value = "16#EF00");
            pg.PropertyList[ConfigParameterGroup.PGN_ID].Value = "16#FEF1";
            Assert.Equal(65265u, pg.uiPGN);
            Assert.True(pg.PropertyList[ConfigParameterGroup.DESTINATION_ID].IsReadOnly);
        }

        [Fact]
        public void ChangingTheConversionOfSeveralSignalsSkipsTheSignalsThatCannotConvert()
        {
            var small = Signal(8, 0);
            var large = Signal(70, 8);
            Assert.True(large.PropertyList[ConfigSignal.ENABLECONV_ID].IsReadOnly);
            var group = new SignalMultiSelectGroup(new List<ConfigSignal> { small, large });

            group.PropertyList[SignalMultiSelectGroup.ENABLECONV_ID].Value = "True";

            Assert.Equal(new[] { true, false }, new[] { small.EnableConversion, large.EnableConversion });
            Assert.False(small.PropertyList[ConfigSignal.SCALING_ID].IsReadOnly);
            Assert.Equal("", new SignalMultiSelectGroup(new List<ConfigSignal> { small, large }).PropertyList[SignalMultiSelectGroup.ENABLECONV_ID].Value);
        }

        [Fact]
        public void AnEditInTheGridOfACopiedGroupLeavesTheSourceAsItWas()
        {
            var source = Group(true, 65262, 8, Signal(8, 0));
            Assert.Equal("PG65262", source.PropertyList[ConfigParameterGroup.NAME_ID].Value);
            Assert.Equal("S0", source.SignalList[0].PropertyList[ConfigSignal.NAME_ID].Value);

            ConfigParameterGroup copy = source.DeepCopy();
            copy.PropertyList[ConfigParameterGroup.NAME_ID].Value = "Copy";
            copy.SignalList[0].PropertyList[ConfigSignal.NAME_ID].Value = "CopiedSignal";

            Assert.Equal(new[] { "PG65262", "Copy" }, new[] { source.sName, copy.sName });
            Assert.Equal(new[] { "S0", "CopiedSignal" }, new[] { source.SignalList[0].sName, copy.SignalList[0].sName });
        }

        [Fact]
        public void APastedGroupIsACopyOfItsOwn_AndASecondDefinitionOfTheSameGroupIsShown()
        {
            int nProject = Host.NewProject(out Guid plc);
            Guid ecu = Host.AddEcu(nProject, plc, "PLC", true, ("<PG pgn='65262' name='ET1' length='8' />", "<Signals><Signal spn='110' name='Coolant' bitSize='8' bitPos='0' /></Signals>"));
            IConnectorEditor editor = Host.OpenEditor(nProject, ecu, out _);
            var page = (SignalEditorPage)editor.Pages[0];
            TreeTableView list = Host.Find<TreeTableView>(page);
            list.Nodes[0].Selected = true;

            page.ExecuteStandardCommand(EDITCOPY);
            page.ExecuteStandardCommand(EDITPASTE);
            var pasted = (ITreeTableNode2)list.GetModelNode(list.Nodes[1]);
            pasted.SetValue(2, new IconLabelTreeTableViewCellData(null, "Copy"));

            Assert.Equal(new[] { "ET1", "Copy" }, list.Nodes.Cast<TreeTableViewNode>().Select(n => list.GetModelNode(n).GetValue(2).ToString()));
            Assert.Equal("PGN 65262 is defined more than once for destination 255.", pasted.GetToolTipText(2));
            Assert.Equal("Coolant", pasted.GetChild(0).GetValue(2).ToString());
        }

        [Fact]
        public void ThePositionOfThePageSelectsAGroupOrOneOfItsSignals()
        {
            int nProject = Host.NewProject(out Guid plc);
            Guid ecu = Host.AddEcu(nProject, plc, "Engine", false, ("<PG pgn='65262' name='ET1' length='8' />",
                "<Signals><Signal spn='110' name='Coolant' bitSize='8' bitPos='0' /><Signal spn='174' name='Fuel' bitSize='8' bitPos='8' /></Signals>"));
            var page = (SignalEditorPage)Host.OpenEditor(nProject, ecu, out _).Pages[0];
            TreeTableView list = Host.Find<TreeTableView>(page);

            page.EditorPagePosition = 0x00000001;
            Assert.Equal("Fuel", list.GetModelNode(list.SelectedNodes.Cast<TreeTableViewNode>().Single()).GetValue(2).ToString());
            Assert.Equal(0x00000001u, page.EditorPagePosition);
            page.EditorPagePosition = 0x0000FFFF;
            Assert.Equal(0x0000FFFFu, page.EditorPagePosition);
        }

        [Fact]
        public void ThePeerToPeerGroupsSentByAnotherDeviceAreNotShown_ButStaySaved()
        {
            int nProject = Host.NewProject(out Guid plc);
            Guid ecu = Host.AddEcu(nProject, plc, "Engine", false,
                ("<PG pgn='65262' name='ET1' length='8' />", "<Signals />"), ("<PG pgn='61184' name='Proprietary' length='8' />", "<Signals />"));
            IConnectorEditor editor = Host.OpenEditor(nProject, ecu, out Host.Frame frame);
            var page = (SignalEditorPage)editor.Pages[0];
            TreeTableView list = Host.Find<TreeTableView>(page);

            Assert.Equal(new[] { "ET1" }, list.Nodes.Cast<TreeTableViewNode>().Select(n => list.GetModelNode(n).GetValue(2).ToString()));
            list.Nodes[0].Selected = true;
            page.DeleteSelectedItems();
            editor.Save(true);
            frame.Commit();

            PELTELOR.ElreVia.DeviceObject.IParameterSet set = Host.Connector(nProject, ecu, Host.ECU, false).HostParameterSet;
            Assert.Contains("name=\"Proprietary\"", set.GetParameter(Host.TX_FIRST).Value);
            Assert.False(set.Contains(Host.TX_FIRST + 4));
        }
    }
}
