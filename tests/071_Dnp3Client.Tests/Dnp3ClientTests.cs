using System;
using System.Collections.Generic;
using System.Linq;
using CodeBaseUI.DeviceEditor;
using Dnp3.Client.ModulePages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.Diagnostic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dnp3.Client.Tests
{
    public class Dnp3ClientTests
    {
        [Fact]
        public void TheTerminalPageShowsAndSavesTheTerminalParameters()
        {
            var device = new TestDevice();
            device.Parameters.Add(new Parameter { Id = 3, VisibleName = "Port", Value = "20000" });
            Type pageType = ComponentManager.Singleton.PlugInCache.GetPlugInType(PlugInGuids<ICodeBaseEditorPage>().Single());

            var page = (ICodeBaseEditorPage)Activator.CreateInstance(pageType, new TestFrame { Device = device });
            page.Reload();
            var grid = ((TerminalGeneralParametersControl)page.Control).Grid;
            grid.Rows[0].Cells[1].Value = "20001";
            page.Save();

            Assert.Equal("General Parameters", page.PageName);
            Assert.Equal("Port", grid.Rows[0].Cells[0].Value);
            Assert.Equal("20001", device.Parameters[0].Value);
        }

        [Fact]
        public void DiagnosticsOfTheClientAreShownAsClientDiagnostics()
        {
            Guid guid = PlugInGuids<IDiagnosticVariableFormPluginProvider>().Single();

            var provider = ComponentManager.Singleton.CreateInstance<IDiagnosticVariableFormPluginProvider>(guid);

            Assert.Equal(DiagnosticKind.Client, provider.DiagnosticKind);
        }

        /// <summary>The guids of the plug-in types that the host's cache finds for the interface.</summary>
        static Guid[] PlugInGuids<T>()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName);
        }
    }

    class TestFrame : IDeviceEditorFrame
    {
        public IDeviceObject Device;
        public IDeviceObject GetDeviceObject(bool bToModify) => Device;
        // Member the frame interface of the stand-in host gained for part 034 (not used here).
        public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
    }

    class Parameter : IParameter
    {
        public long Id { get; set; }
        public ChannelType ChannelType => ChannelType.NoChannel;
        public string Value { get; set; }
        public string DefaultValue => null;
        public string VisibleName { get; set; }
        public bool HasSubElements => false;
        public IDataElementCollection SubElements => null;
        public IDataElement this[string stIdentifier] => throw new KeyNotFoundException(stIdentifier);
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
    }

    class ParameterSet : List<IParameter>, IParameterSet
    {
        public bool Contains(long lId) => GetParameter(lId) != null;
        public IParameter GetParameter(long lId) => this.FirstOrDefault(p => p.Id == lId);
        public void RemoveParameter(long lId) => RemoveAll(p => p.Id == lId);
        public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) => throw new NotSupportedException();
    }

    class TestDevice : IDeviceObject
    {
        public readonly ParameterSet Parameters = new ParameterSet();
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification => null;
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => Parameters;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }
}
