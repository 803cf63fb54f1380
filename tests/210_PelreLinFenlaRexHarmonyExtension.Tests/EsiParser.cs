using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.PDOExcludeIndexPatch.Tests
{
    /// <summary>
    /// Test double of the device description parser (part 038, not in the build): the modules of
    /// the opened description in its _modules field, as 038's parser holds them.
    /// </summary>
    [TypeGuid("{6A0E2F51-93C4-4B7D-8E21-3F5D7C90A1B4}")]
    public class EsiParser : IEsiParser
    {
        public class Text { public string Value { get; set; } }

        public class Pdo
        {
            public Text Index { get; set; }
            public Text[] Exclude { get; set; }
        }

        public class Module
        {
            public Pdo[] RxPdo { get; set; }
            public Pdo[] TxPdo { get; set; }
        }

        public static Module[] Modules;

        private Module[] _modules;

        public bool Open(IDeviceObject deviceObject)
        {
            _modules = Modules;
            return _modules != null;
        }

        public bool Open(IDeviceObject deviceObject, string filePath) => Open(deviceObject);
        public bool Open(IDeviceObject moduleObject, IDeviceObject couplerObject, string filePath) => Open(moduleObject);
        public bool Open(IDeviceObject moduleObject, IDeviceObject couplerObject) => Open(moduleObject);
        public IList<IODItem> GetObjectDirectory(IDeviceObject deviceObject, IODCategory rootCategory) => null;
        public IList<IODItem> GetObjectDirectory(IDeviceObject deviceObject, IODCategory rootCategory, string filePath) => null;
        public XmlElement[] VendorSpecificInfo => null;
        public uint VendorId => 0;
        public uint ProductCode => 0;
        public uint RevisionNo => 0;
        public string Physics { get; set; }
        public uint SlotIndexIncrement => 0;
        public uint SlotPdoIncrement => 0;
    }
}
