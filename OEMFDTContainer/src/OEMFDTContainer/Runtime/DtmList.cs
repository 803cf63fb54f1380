// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Collections.Generic;
using System.Linq;
using Fdt.Dtm;
using Fdt.Frame.ImportExport;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Exceptions;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The DTMs of a frame project.</summary>
    internal class DtmList : IDTMList
    {
        readonly FrameProject _project;
        readonly List<DtmListItem> _items = new List<DtmListItem>();

        public DtmList(FrameProject project)
        {
            _project = project;
        }

        internal IEnumerable<DtmListItem> Items
        {
            get { return _items; }
        }

        internal void Add(DtmListItem item)
        {
            _items.Add(item);
        }

        public IDTMListItem this[string dtmId]
        {
            get { return Find(dtmId); }
        }

        internal DtmListItem Find(string dtmId)
        {
            return _items.FirstOrDefault(i => i.DTMID == dtmId);
        }

        public int Count()
        {
            return _items.Count;
        }

        public DTMListEvents Events { get; } = new DTMListEvents();

        /// <summary>Adds a DTM of the type (not instantiated); throws when the DTM is not installed.</summary>
        public IDTMListItem AddDtm(TypeInfoProvider typeInfoProvider)
        {
            if (typeInfoProvider == null)
                throw new ArgumentNullException("typeInfoProvider");
            if (_project.Frame.CreateDtm(typeInfoProvider.ProgId, typeInfoProvider.Name) == null)
                throw new DTMNotInstalledException(typeInfoProvider.ProgId);
            DtmListItem item = new DtmListItem(_project, Guid.NewGuid().ToString(), typeInfoProvider);
            _items.Add(item);
            // The environment keeps the frame's data of the DTM (its type) in the DTM's record.
            IDTMRecord2 record = _project.DtmRecord(item.DTMID);
            if (record != null)
                record.SaveEngineeringData(item.EngineeringData());
            return item;
        }

        /// <summary>Adds a DTM from exported data: its type, and the data set it takes when it is instantiated.</summary>
        public IDTMListItem ImportDTM(DtmNode dtmNode)
        {
            TypeInfoProvider info = GetTypeInfoProvider(dtmNode);
            DtmListItem item = (DtmListItem)AddDtm(info);
            item.PendingDataSet = dtmNode.DataSet;
            item.Tag = dtmNode.DtmSystemGuiLabel;
            return item;
        }

        /// <summary>The DTM's type, data set (its current one when it runs, else the stored one) and channels.</summary>
        public DtmNode ExportDTM(string dtmId)
        {
            DtmListItem item = Find(dtmId);
            if (item == null)
                return null;
            Fdt1DtmNode node = new Fdt1DtmNode
            {
                NodeId = item.DTMID,
                DtmSystemGuiLabel = item.Tag,
                TypeInfo = new DeviceTypeInfo { ProgId = item.DTMTypeInfo.ProgId, Name = item.DTMTypeInfo.Name, Vendor = item.DTMTypeInfo.Vendor, Version = item.DTMTypeInfo.Version },
                FdtVersion = item.DTMTypeInfo.FdtVersion == null ? "1.2" : item.DTMTypeInfo.FdtVersion.ToString(),
                DeviceTypeInfoXml = item.DTMTypeInfo.DeviceTypeInfoXml,
                DataSet = item.CurrentDataSet()
            };
            Dtm.StandIn.StandInDtm dtm = item.Instance ?? _project.Frame.CreateDtm(item.DTMTypeInfo.ProgId, item.DTMTypeInfo.Name);
            if (dtm != null)
            {
                foreach (Dtm.StandIn.DtmChannelSetup channel in dtm.DeviceType.Channels)
                    node.ChannelNodes.Add(new ChannelNode { ChannelId = channel.Id });
            }
            return ImportExportFunctions.Copy(node);
        }

        public TypeInfoProvider GetTypeInfoProvider(DtmNode dtmNode)
        {
            if (dtmNode == null)
                throw new ArgumentNullException("dtmNode");
            Fdt1DtmNode fdt1 = dtmNode as Fdt1DtmNode;
            string stXml = fdt1 == null ? null : fdt1.DeviceTypeInfoXml;
            string stVersion = fdt1 == null || string.IsNullOrEmpty(fdt1.FdtVersion) ? "2.0" : fdt1.FdtVersion;
            Dtm.StandIn.StandInDtm dtm = _project.Frame.CreateDtm(dtmNode.TypeInfo.ProgId, dtmNode.TypeInfo.Name);
            DtmCategory category = dtm == null ? DtmCategory.Device : DtmCatalog.Category(dtm.DeviceType.Category);
            return TypeInfoProvider.Create(category, dtmNode.TypeInfo.ProgId, stXml, FDTVersion.Parse(stVersion));
        }

        /// <summary>Removes the DTM (its instance, item and record); a DTM online is removed only when forced.</summary>
        public void RemoveDTM(string dtmId, bool bForced)
        {
            DtmListItem item = Find(dtmId);
            if (item == null)
                return;
            if (item.Instance != null && item.Instance.IsOnline && !bForced)
                throw new InvalidOperationException("The DTM is online and cannot be removed.");
            item.Release(false);
            _items.Remove(item);
            _project.Record.DTMTable.RemoveDTM(dtmId);
        }

        public void DisposeDTM(string dtmId, bool bSave, bool bForced)
        {
            DtmListItem item = Find(dtmId);
            if (item == null || !item.IsRunning)
                return;
            if (item.Instance.IsOnline && !bForced)
                throw new DTMOfflineRequestException("The DTM is online and cannot be released.");
            item.Release(bSave);
        }

        public IEnumerator<IDTMListItem> GetEnumerator()
        {
            return _items.Cast<IDTMListItem>().ToList().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public DTMListItemCollection GetRunningItems()
        {
            return new DTMListItemCollection(_items.Where(i => i.IsRunning).Cast<IDTMListItem>().ToList());
        }
    }
}
