// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Dtm.StandIn;
using Fdt.Dtm;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DTMCatalogData;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// The frame's catalogue of installed DTMs. The environment's catalogue record holds the setup files of the DTMs found
    /// by the last update (DtmCatalog/Dtm elements: progId, file); an update looks in the frame's DTM setup folder again.
    /// </summary>
    internal class DtmCatalog : IDTMCatalog
    {
        readonly RuntimeFrame _frame;
        readonly DataAccessModeEnum _mode;
        readonly ILogEventListener _log;
        readonly IDTMCatalogRecord2 _record;
        List<DtmSetup> _setups = new List<DtmSetup>();

        public DtmCatalog(RuntimeFrame frame, DataAccessModeEnum mode, ILogEventListener log)
        {
            _frame = frame;
            _mode = mode;
            _log = log;
            _record = frame.Environment.Database.GetDTMCatalogRecord();
            Load(_record == null ? null : _record.Load());
        }

        void Load(string stXml)
        {
            _setups = new List<DtmSetup>();
            if (string.IsNullOrEmpty(stXml))
                return;
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.LoadXml(stXml);
            }
            catch (XmlException)
            {
                return;
            }
            foreach (XmlNode node in doc.GetElementsByTagName("Dtm"))
            {
                string stFile = ((XmlElement)node).GetAttribute("file");
                try
                {
                    _setups.Add(DtmSetup.Read(stFile));
                }
                catch (Exception)
                {
                    // uninstalled since the last update: no longer in the catalogue
                }
            }
        }

        public DTMCatalogEvents Events { get; } = new DTMCatalogEvents();

        public bool DTMInstallationChanged
        {
            get
            {
                string[] installed = InstalledDtms.Find(_frame.DtmSetupFolder).Select(s => s.FilePath).OrderBy(f => f, StringComparer.Ordinal).ToArray();
                string[] known = _setups.Select(s => s.FilePath).OrderBy(f => f, StringComparer.Ordinal).ToArray();
                return !installed.SequenceEqual(known);
            }
        }

        public void Update()
        {
            List<DtmSetup> found = InstalledDtms.Find(_frame.DtmSetupFolder);
            List<DtmSetup> used = new List<DtmSetup>();
            for (int i = 0; i < found.Count; i++)
            {
                int nPercent = (i + 1) * 100 / found.Count;
                Events.RaiseProgress(this, new ProgressEventArgs(ProgressEventArgs.ProgressType.Script, nPercent, found[i].Name, true));
                FoundDtmEventArgs args = new FoundFdt12xDtmEventArgs(found[i].ProgId);
                Events.RaiseFoundDtm(this, args);
                if (args.UseForDTMCatalogue)
                    used.Add(found[i]);
            }
            _setups = used;
            Events.RaiseProgress(this, new ProgressEventArgs(ProgressEventArgs.ProgressType.TypeUpdating, 100, string.Empty, true));
            if (_log != null)
                _log.LogEvent(LogEventTypeEnum.Info, "DTMCatalog", used.Count.ToString(CultureInfo.InvariantCulture) + " DTM(s) in the catalogue.");
            Events.RaiseUpdated(this, used.Count.ToString(CultureInfo.InvariantCulture) + " DTM(s) found.");
        }

        public void Save()
        {
            if (_mode == DataAccessModeEnum.ReadOnly || _mode == DataAccessModeEnum.DataAccessModeNotConfigured)
                throw new InvalidOperationException("The DTM catalogue was opened to be read only.");
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DtmCatalog");
            doc.AppendChild(root);
            foreach (DtmSetup setup in _setups)
            {
                XmlElement dtm = doc.CreateElement("Dtm");
                dtm.SetAttribute("progId", setup.ProgId);
                dtm.SetAttribute("file", setup.FilePath);
                root.AppendChild(dtm);
            }
            _record.Save(doc.OuterXml);
        }

        public DtmInfoEntry[] DTMInfoQuery(string progId, string name)
        {
            return _setups.Where(s => Matches(s.ProgId, progId) && Matches(s.Name, name)).Select(ToEntry).ToArray();
        }

        public DeviceTypeInfoEntry[] DeviceTypeQuery(string progId, string name)
        {
            return _setups.Where(s => Matches(s.ProgId, progId)).SelectMany(s => ToEntry(s).DeviceTypes).Where(t => Matches(t.Name, name)).ToArray();
        }

        public DataSetFormatEntry[] DataSetFormatQuery(string id, string name)
        {
            Dictionary<string, DataSetFormatEntry> formats = new Dictionary<string, DataSetFormatEntry>();
            foreach (DeviceTypeInfoEntry type in DeviceTypeQuery(string.Empty, string.Empty))
            {
                DataSetFormatEntry format;
                string stId = type.CurrentDataSetFormatInfo.Id;
                if (!formats.TryGetValue(stId, out format))
                {
                    format = new DataSetFormatEntry(stId, type.CurrentDataSetFormatInfo.Name);
                    formats.Add(stId, format);
                }
                format.Users.Add(type);
            }
            return formats.Values.Where(f => Matches(f.Id, id) && Matches(f.Name, name)).ToArray();
        }

        static bool Matches(string stValue, string stPart)
        {
            return string.IsNullOrEmpty(stPart) || (stValue ?? string.Empty).IndexOf(stPart, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>The catalogue's entry of an installed DTM.</summary>
        internal static DtmInfoEntry ToEntry(DtmSetup setup)
        {
            DtmInfoEntry entry = new DtmInfoEntry
            {
                Name = setup.Name,
                ProgId = setup.ProgId,
                Version = setup.Version.ToString(),
                FdtVersion = FDTVersion.Parse(setup.FdtVersion),
                Vendor = new VendorEntry(setup.Vendor),
                FdtXml = setup.DeviceTypesXml
            };
            entry.DeviceTypes = setup.DeviceTypes.Select(t => new DeviceTypeInfoEntry
            {
                Name = t.Name,
                DTMType = Category(t.Category),
                Version = t.Version,
                Vendor = new VendorEntry(t.Vendor),
                DTM = entry,
                FDTXml = t.Xml,
                DeviceIdentifications = new[] { new DeviceIdentificationEntry(t.DeviceTypeId, t.SoftwareRevision, t.HardwareRevision, "DtmDeviceType") },
                SupportedProtocols = t.SupportedProtocols.Select(p => new ProtocolEntry(p.Id, p.Name)).ToArray(),
                RequiredProtocols = t.RequiredProtocols.Select(p => new ProtocolEntry(p.Id, p.Name)).ToArray(),
                SupportedDataSetFormatInfos = new[] { new SupportedDataSetFormatEntry(t.DataSetFormat) },
                CurrentDataSetFormatInfo = new DatasetFormat(t.DataSetFormat, t.DataSetFormat)
            }).ToArray();
            return entry;
        }

        /// <summary>The category of a setup's category name ("communication", "gateway", else a device).</summary>
        internal static DtmCategory Category(string stCategory)
        {
            switch (stCategory)
            {
                case "communication":
                    return DtmCategory.Communication;
                case "gateway":
                    return DtmCategory.Gateway;
                default:
                    return DtmCategory.Device;
            }
        }

        public void Dispose()
        {
            if (_record != null)
                _record.Dispose();
        }
    }
}
