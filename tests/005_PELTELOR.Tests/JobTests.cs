using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ComposerEngine;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TrendRecordingObjects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using Xunit;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator.Tests
{
    /// <summary>One test per job of 005: the composer's generation run (the host's) calls the trend generator as the program does.</summary>
    public class JobTests
    {
        static readonly Guid VISU_EXTENDER = new Guid("{E6505F25-2F86-48C4-8C25-98A3A4484B46}");
        static readonly Guid ARCHIVE_WRITER = new Guid("{09f6e846-4a4c-42b7-a18a-fc6b591081d8}");
        static readonly Guid ARCHIVE_READER = new Guid("{fc219efa-ad09-425e-9f61-dd7d291245d0}");

        internal static ITrendRecordingObject2 Recording(Host host, Guid app, string stName)
        {
            Guid manager = host.Path(app, "AC_Trend", "Trend Recording Manager");
            Assert.IsAssignableFrom<ITrendRecordingManagerObject>(host.Get<IObject>(manager));
            return host.Get<ITrendRecordingObject2>(host.Path(manager, stName));
        }

        [Fact]
        public void Generate_WritesTheTrendRecording_WithItsVariablesPacket()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                host.Tank(app);

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                ITrendRecordingObject2 recording = Recording(host, app, "Tank1_Level");
                Assert.Equal(100u, recording.StoreEveryNMilliseconds);
                Assert.Equal(new object[] { FileLimit.CountRecords, 1000ul }, new object[] { recording.Limit.Type, recording.Limit.Value });
                ITraceMgrPacket packet = recording.Packet;
                Assert.Equal(new[] { "Tank1_Level", "MainTask", "Tank1.xRecord" }, new[] { packet.PacketName, packet.TaskName, packet.Condition });
                Assert.Equal(1, recording.MaxNumberOfVariables);

                // the variable with the instance's path, its line as declared (graph type unset: a line chart), its MAX warning
                var variable = (ITraceMgrVariable5)packet.Variables.Single();
                Assert.Equal("Tank1.rLevel", variable.VariableName);
                Assert.Equal(new object[] { (byte)2, EPenStyle.eElmDash, EGraphType.eElmLineChart }, new object[] { variable.LineWidth, variable.LineStyle, variable.GraphType });
                Assert.Equal(unchecked((int)0xFF0000FF), variable.GraphColor);
                Assert.Equal(Color.FromArgb(unchecked((int)0xFF0000FF)), variable.GraphStyleColor.OriginalColor);
                Assert.Equal(new object[] { true, 90.5f, unchecked((int)0xFFFF0000), false }, new object[] { variable.ActivateMaxWarning, variable.MaxWarningArea, variable.MaxColor, variable.ActivateMinWarning });
            }
        }

        [Fact]
        public void Generate_CopiesTheTemplate_WithTheTrendInPlaceOfItsPlaceholder_ForTheInstancesVisu()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                ModuleInstanceObject tank1 = host.Tank(app, Host.TANK.Replace("    RecordCondition := xRecord;\n", "    RecordCondition := xRecord;\n" + Host.VISU));
                host.Visualization("TrendTemplate", "Rectangle", "Trend_Placeholder", "VisuFbElemLegendDisplayer", "TrendLegend");

                var run = host.Run();
                Assert.True(run.Run(), string.Join("\n", Host.Errors(run)));

                var visu = host.Get<IVisualObject>(host.Path(app, "AC_Trend", "TrendVisu_Tank1_Level"));
                IVisualElem15[] elements = visu.VisualElemList.OfType<IVisualElem15>().ToArray();
                Assert.DoesNotContain(elements, e => e.InstanceName == "Trend_Placeholder");
                IVisualElem15 trend = elements.Single(e => e.TypeName == "VisuFbElemTrend");
                var rect = new Rectangle();
                trend.GetRect(ref rect, true, false);
                Assert.Equal(new Rectangle(0, 20, 300, 200), rect);
                Assert.Equal("Tank1_Level", trend.GetVisualElemMember("m_sTrendRecording", false, null).Value);
                Assert.Equal("TrendLegend", trend.GetVisualElemMember("m_AttachedElementInstances.m_sLegendDisplayerInstanceName", false, null).Value);
                Assert.Equal(trend.InstanceName, elements.Single(e => e.InstanceName == "TrendLegend").GetVisualElemMember("m_sLegendDisplayerClientInstanceName", false, null).Value);

                // the composer's visu generator asks the extender (found by its type guid) what to embed in the instance's visu
                var extender = (IVisuGeneratorExtender3)ComponentManager.Singleton.CreateInstance(VISU_EXTENDER);
                ITargetEmbeddedVisuInfo embedded = extender.GetEmbeddedVisus(app, tank1).Single();
                Assert.Equal("TrendArea", embedded.Placeholder);
                Assert.Equal("TrendVisu_Tank1_Level", embedded.EmbeddedVisuInfo.VisuName);
                Assert.Equal(app, ((IEmbeddedVisuInfo2)embedded.EmbeddedVisuInfo).AppGuid);
            }
        }

        [Fact]
        public void TrendRecordingProperty_MarksTheGeneratedRecording_AndIsStoredWithIt()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                ModuleInstanceObject tank1 = host.Tank(app);
                Assert.True(host.Run().Run());

                Guid recording = Recording(host, app, "Tank1_Level").MetaObject.ObjectGuid;
                var property = (TrendRecordingProperty)host.ObjectMgr.GetMetaObjectStub(host.Project, recording).GetProperty(TrendRecordingProperty.GUID_TREND_RECORDING_PROPERTY);
                Assert.Equal(tank1.InstanceGuid, property.ModuleInstanceGuid);
                Assert.Equal("Level", property.TrendRecordingTarget);
                Assert.True(property == new TrendRecordingProperty(tank1.InstanceGuid, "LEVEL"));

                // stored by the host's archive and made again by its type guid: the same property
                var stream = new MemoryStream();
                var writer = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(ARCHIVE_WRITER);
                writer.Initialize(stream, Encoding.UTF8);
                writer.Save(property);
                stream.Position = 0;
                var reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(ARCHIVE_READER);
                reader.Initialize(stream);
                var stored = (TrendRecordingProperty)reader.Load();
                Assert.Equal(property, stored);
                Assert.Equal(property.GetHashCode(), stored.GetHashCode());
            }
        }

        [Fact]
        public void TrendRecordingProperty_OfTheSameRecordingInOtherCase_IsOneKey()
        {
            using (var host = new Host())
            {
                Guid app = host.Application();
                ModuleInstanceObject tank1 = host.Tank(app);
                Assert.True(host.Run().Run());

                Guid recording = Recording(host, app, "Tank1_Level").MetaObject.ObjectGuid;
                var property = (TrendRecordingProperty)host.ObjectMgr.GetMetaObjectStub(host.Project, recording).GetProperty(TrendRecordingProperty.GUID_TREND_RECORDING_PROPERTY);
                var keys = new HashSet<TrendRecordingProperty> { property, new TrendRecordingProperty(tank1.InstanceGuid, "LEVEL") };
                Assert.Single(keys);
            }
        }
    }
}
