using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>The host's device repository: it describes no device (the tests make their devices themselves).</summary>
    [TypeGuid("{0B61D2E4-3C57-4A8E-9F21-7D4C8A5E6B13}")]
    public class EmptyDeviceRepository : IDeviceRepository7
    {
        class Collection : System.Collections.ArrayList, IDeviceCollection { }
        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) { throw new NotSupportedException(); }
        public IDeviceCollection GetAllDevices() => new Collection();
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection();
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection();
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => null;
        public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
    }

    /// <summary>Devices of the host's device object plug-in (028), made as the "add device" command makes them.</summary>
    static class Devices
    {
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        internal const int CONTROLLER_TYPE = 4096;
        internal const string CONTROLLER_ID = "7001 0001";
        internal const int MODULE_TYPE = 4097;
        internal const string MODULE_ID = "7001 1008";
        internal const string VERSION = "1.0.0.0";

        /// <summary>A device of the description (not yet in a project), with the given parameters (id, initial value).</summary>
        public static IDeviceObject16 New(int nType, string stId, params (long id, string value)[] parameters)
        {
            var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY);
            var device = (IDeviceObject16)factory.Create(new[] { nType.ToString(), stId, VERSION });
            foreach (var (id, value) in parameters)
                ((IParameterSet2)device.DeviceParameterSet).AddParameter(id, null, null, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:INT", value);
            return device;
        }

        public static Guid Add(int nProject, Guid parent, IDeviceObject16 device, string stName)
        {
            return PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.AddObject(nProject, parent, Guid.NewGuid(), device, stName, -1);
        }

        public static IDeviceObject16 Read(int nProject, Guid guid)
        {
            return (IDeviceObject16)PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(nProject, guid).Object;
        }
    }
}

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>An application object of the host (its plug-in is not in the repository): the object compiles are made for.</summary>
    public class TestApplication : PELTELOR.ElreVia.ApplicationObject.IApplicationObject
    {
        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }
    }
}

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>The user at the message boxes: answers every prompt with <see cref="Answer"/> and keeps what was shown.</summary>
    public class TestUser : PELTELOR.ElreVia.Core.IMessageService
    {
        public PELTELOR.ElreVia.Core.PromptResult Answer = PELTELOR.ElreVia.Core.PromptResult.No;
        public readonly System.Collections.Generic.List<string> Shown = new System.Collections.Generic.List<string>();
        public void Error(string stMessage) { Shown.Add(stMessage); }
        public void Warning(string stMessage) { Shown.Add(stMessage); }
        public void Information(string stMessage) { Shown.Add(stMessage); }
        /// <summary>What the user does before answering (e.g. types something else).</summary>
        public System.Action OnPrompt;
        public PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult)
        {
            Shown.Add(stMessage);
            OnPrompt?.Invoke();
            return Answer;
        }
        public PELTELOR.ElreVia.Core.PromptResult Prompt(string stMessage, object[] items, PELTELOR.ElreVia.Core.PromptChoice choice, PELTELOR.ElreVia.Core.PromptResult defaultResult, out bool[] selection)
        {
            Shown.Add(stMessage);
            selection = new bool[items == null ? 0 : items.Length];
            return Answer;
        }
    }
}
