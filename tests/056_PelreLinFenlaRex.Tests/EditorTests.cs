using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using Xunit;

namespace PelreLin.FenlaRex.HighSpeedIO.Tests
{
    public class EditorTests
    {
        static readonly Guid CONNECTOR_EDITOR_FACTORY = new Guid("{43A0DC0B-8A1D-4E3D-A852-016715B82462}");

        [Fact]
        public void TheConnectorEditorFactory_OpensTheBuiltInIOEditor_WithTheFunctionsOfTheDevice()
        {
            var hsio = new Hsio();
            // counter 0 is in use: its device is the first below the pulse encoder
            hsio.AddModule(hsio.AddModule(hsio.BuiltInIO, "PE", "Pulse Encoder"), "CNT", "Counter 0");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(CONNECTOR_EDITOR_FACTORY);
            var device = hsio.Read(hsio.BuiltInIO);

            Assert.Equal(100, factory.GetMatch(device, hsio.Connector(hsio.BuiltInIO, 1)));
            // The editor (WPF pages: they don't load under Mono) makes its configuration with the config factory its
            // editor configuration names; so does this test.
            IHighSpeedIOConfig config = Utilities.CreateConfigFactory(device).CreateHighSpeedIOConfig(device, null);
            config.LoadConfigData();

            Assert.Contains(config.LogicalFunctionList, f => f.FunctionIdentifier == "Cnt0_FunctionEnable" && f.Enabled);
            Assert.Contains(config.LogicalFunctionList, f => f.FunctionIdentifier == "Tmr0_FunctionEnable" && !f.Enabled);
        }
    }

    /// <summary>Which devices the editors open on: the editor configuration's matchings (device, connector, controller series).</summary>
    public class EditorRulesTests
    {
        [Fact]
        public void TheEditors_OpenOnTheDigitalIOsConnector_ButNotOnABuiltInIOBelowAControllerOfAnotherSeries()
        {
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(new Guid("{43A0DC0B-8A1D-4E3D-A852-016715B82462}"));
            var hsio = new Hsio();
            Guid dio = hsio.AddModule(hsio.BuiltInIO, "DIO", "DIO");
            Assert.Equal(100, factory.GetMatch(hsio.Read(dio), hsio.Connector(dio, 0)));

            // the same built-in IO below a controller of the TC-9 series
            var other = new Hsio(Hsio.OTHER_ID);
            Guid builtInIO = other.Add(other.Controller, Hsio.New(Hsio.ID, "HSIO"), "HSIO 2");
            Assert.Equal(-1, factory.GetMatch(other.Read(builtInIO), other.Connector(builtInIO, 1)));
        }
    }
}
