// Stand-in half of the host's device object plug-in (type DeviceObjectFactory): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The factory of the device objects: creates a device from its description's type, id and
    /// version. Its page in the "add object" dialog lists the descriptions of the program's device
    /// repository; a device created without arguments is the one chosen there (without the page made,
    /// a device with no identification).
    /// </summary>
    [TypeGuid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}")]
    public class DeviceObjectFactory : IObjectFactory
    {
        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }

            public string Id { get; set; }

            public string Version { get; set; }
        }

        /// <summary>The identification of a module of a device (the fourth argument of Create: its module id).</summary>
        class ModuleIdentification : Identification, IModuleIdentification
        {
            public string ModuleId { get; set; }
        }

        /// <summary>The flag (a bit of the fifth argument of Create) that makes the device a hidden one.</summary>
        const int CREATEDEVFLAG_HIDDEN = 2;

        /// <summary>
        /// The device of the description: arguments type (a number), id, version, module id (empty for a device) and
        /// flags (a number; with <see cref="CREATEDEVFLAG_HIDDEN"/> a device the user does not see).
        /// </summary>
        public IObject Create(string[] arguments)
        {
            if (arguments != null && arguments.Length > 4 && int.TryParse(arguments[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out int nFlags) && (nFlags & CREATEDEVFLAG_HIDDEN) != 0)
                return new HiddenDeviceObject(Identify(arguments));
            return new DeviceObject(Identify(arguments));
        }

        /// <summary>The identification of the arguments type (a number), id, version and, for a module, its module id.</summary>
        internal static IDeviceIdentification Identify(string[] arguments)
        {
            if (arguments == null || arguments.Length < 3)
                throw new ArgumentException("A device is created from its type, id and version.", "arguments");
            if (arguments.Length > 3 && !string.IsNullOrEmpty(arguments[3]))
                return new ModuleIdentification
                {
                    Type = int.Parse(arguments[0], NumberStyles.Integer, CultureInfo.InvariantCulture),
                    Id = arguments[1],
                    Version = arguments[2],
                    ModuleId = arguments[3]
                };
            return new Identification
            {
                Type = int.Parse(arguments[0], NumberStyles.Integer, CultureInfo.InvariantCulture),
                Id = arguments[1],
                Version = arguments[2]
            };
        }

        DeviceDescriptionPage _page;

        /// <summary>The device of the description chosen on the factory's page (once the page is made).</summary>
        public IObject Create()
        {
            if (_page == null)
                return new DeviceObject();
            IDeviceIdentification identification = _page.SelectedDevice;
            if (identification == null)
                throw new InvalidOperationException("No device description is chosen (the page lists those the device repository holds; install one when it lists none).");
            return new DeviceObject(identification);
        }

        /// <summary>
        /// Adds below the device the functional child objects its description names (its Functional/ChildObject
        /// elements: the object factory's guid and the object's name), e.g. a controller's PLC logic; a factory that is
        /// not loaded adds none. Then the devices its parent connectors always plug (their Fixed/Module elements: the
        /// module's DeviceIdentification, with attributes deviceType, deviceId and version), each named as its
        /// description and made as this device is.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
            var device = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
            XmlNode node = device?.DeviceIdentification == null ? null : (APEnvironment.DeviceRepository as IDeviceRepository4)?.GetXmlDeviceNode(device.DeviceIdentification);
            if (node == null)
                return;
            foreach (XmlElement childObject in node.SelectNodes("Functional/ChildObject"))
            {
                IObjectFactory factory = ComponentManager.Singleton.TryCreateInstance<IObjectFactory>(new Guid(childObject["ObjectGuid"].InnerText));
                if (factory == null)
                    continue;
                Guid childGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, objectGuid, Guid.NewGuid(), factory.Create(), childObject["ObjectName"].InnerText, -1);
                factory.ObjectCreated(nProjectHandle, childGuid);
            }
            foreach (XmlElement module in node.SelectNodes("Connector[not(@role='child')]/Fixed/Module/DeviceIdentification"))
            {
                var plugged = (IDeviceObject)Create(new[] { module.GetAttribute("deviceType"), module.GetAttribute("deviceId"), module.GetAttribute("version") });
                string stName = plugged.DeviceInfo?.Name ?? module.GetAttribute("deviceId");
                Guid childGuid = APEnvironment.ObjectMgr.AddObject(nProjectHandle, objectGuid, Guid.NewGuid(), plugged, stName, -1);
                ObjectCreated(nProjectHandle, childGuid);
            }
        }

        public Type ObjectType
        {
            get { return typeof(DeviceObject); }
        }

        public string Name
        {
            get { return "Device"; }
        }

        public string Description
        {
            get { return "Adds a device."; }
        }

        public Icon LargeIcon
        {
            get { return SystemIcons.Application; }
        }

        public string ObjectBaseName
        {
            get { return "Device"; }
        }

        /// <summary>The name space of the devices' names.</summary>
        public Guid Namespace
        {
            get { return new Guid("{1ee21fdd-5562-44a0-a3ce-665d74916d50}"); }
        }

        /// <summary>The page on which the user chooses the device's description (made anew once the former one is disposed).</summary>
        public Control WizardPage
        {
            get
            {
                if (_page == null || _page.IsDisposed)
                    _page = new DeviceDescriptionPage();
                return _page;
            }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }
    }
}
