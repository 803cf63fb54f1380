using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dnp3.Server.ModulePages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.Diagnostic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dnp3.Server.Tests
{
    public class DnpServerTests
    {
        [Fact]
        public void TheServerDeviceGetsTheServerEditorWhosePageEditsTheParameters()
        {
            var device = new TestDevice(new Identification { Type = 1026, Id = "1026 8001" });
            device.Parameters.Add(new Parameter { Id = 1, VisibleName = "Port", Value = "20000" });

            IDeviceEditor editor = CreateBestEditor(device);
            editor.DeviceEditorFrame = new TestFrame { Device = device };
            editor.Reload();
            var control = (DnpServerGeneralParametersControl)editor.Pages.Single().Control;
            control.Grid.Rows[0].Cells[1].Value = "20001";
            editor.Save(true);

            Assert.IsType<DnpServerDeviceEditor>(editor);
            Assert.Equal("Port", control.Grid.Rows[0].Cells[0].Value);
            Assert.Equal("20001", device.Parameters[0].Value);
        }

        [Fact]
        public void AModuleOfTheServerDeviceIdGetsNoServerEditor()
        {
            var module = new TestDevice(new ModuleIdentification { Type = 1026, Id = "1026 8001", ModuleId = "M1" });

            Assert.Equal(-1, CreateInstances<IDeviceEditorFactory>().OfType<DnpServerDeviceEditorFactory>().Single().GetMatch(module));
        }

        [Fact]
        public void DiagnosticsOfTheServerAreShownAsADeviceList()
        {
            IDiagnosticVariableFormPluginProvider provider = CreateInstances<IDiagnosticVariableFormPluginProvider>().Single();

            Assert.Equal(DiagnosticKind.DeviceList, provider.DiagnosticKind);
        }

        /// <summary>As the host's device editor: the editor of the factory that matches best.</summary>
        static IDeviceEditor CreateBestEditor(IDeviceObject device)
        {
            IDeviceEditorFactory best = CreateInstances<IDeviceEditorFactory>().OrderByDescending(f => f.GetMatch(device)).First();
            Assert.True(best.GetMatch(device) >= 0);
            return best.Create(device, null);
        }

        static IEnumerable<T> CreateInstances<T>()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName)
                .Select(guid => ComponentManager.Singleton.CreateInstance<T>(guid)).ToList();
        }
    }

    class TestFrame : IDeviceEditorFrame
    {
        public IDeviceObject Device;
        public IDeviceObject GetDeviceObject(bool bToModify) => Device;
        // Member the frame interface of the stand-in host gained for part 034 (not used here).
        public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
    }

    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    class ModuleIdentification : Identification, IModuleIdentification
    {
        public string ModuleId { get; set; }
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
        public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) => throw new System.NotSupportedException();
    }

    class TestDevice : IDeviceObject
    {
        public readonly ParameterSet Parameters = new ParameterSet();
        public TestDevice(IDeviceIdentification identification) { DeviceIdentification = identification; }
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => Parameters;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }
}
