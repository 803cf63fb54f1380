// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using Dtm.StandIn;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Exceptions;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// A DTM of a frame project. Opening it instantiates the installed DTM with its stored data set (or the data it was
    /// imported with); releasing it drops the instance (its data set is stored first when asked).
    /// </summary>
    internal class DtmListItem : IDTMListItem
    {
        readonly FrameProject _project;

        public DtmListItem(FrameProject project, string dtmId, TypeInfoProvider typeInfo)
        {
            _project = project;
            DTMID = dtmId;
            DTMTypeInfo = typeInfo;
        }

        public string DTMID { get; private set; }

        public TypeInfoProvider DTMTypeInfo { get; private set; }

        internal string Tag { get; set; }

        /// <summary>The data set the DTM takes when it is instantiated (set by an import); null for the stored one.</summary>
        internal byte[] PendingDataSet { get; set; }

        internal StandInDtm Instance { get; private set; }

        internal bool IsRunning
        {
            get { return Instance != null; }
        }

        internal bool IsBusy { get; set; }

        internal FrameProject Project
        {
            get { return _project; }
        }

        internal DTMListEvents Events
        {
            get { return _project.DtmList.Events; }
        }

        public DTMStateEnum DTMState
        {
            get
            {
                if (Instance == null)
                    return DTMStateEnum.NotCreated;
                if (IsBusy)
                    return DTMStateEnum.Busy;
                if (Instance.IsOnline)
                    return DTMStateEnum.Online;
                return _project.TopologyImpl.Find(DTMID) != null ? DTMStateEnum.CommunicationSet : DTMStateEnum.Running;
            }
        }

        public IDTMProxy OpenDTM()
        {
            if (Instance == null)
            {
                if (_project.Frame.RunningDtmCount >= _project.Frame.RunningDtmLimit)
                    throw new InvalidOperationException("No more DTMs may run at once (the frame's limit is " + _project.Frame.RunningDtmLimit + ").");
                StandInDtm dtm = _project.Frame.CreateDtm(DTMTypeInfo.ProgId, DTMTypeInfo.Name);
                if (dtm == null)
                    throw new DTMNotInstalledException(DTMTypeInfo.ProgId);
                byte[] data = PendingDataSet;
                if (data == null)
                {
                    IDTMRecord2 record = _project.DtmRecord(DTMID);
                    data = record == null ? null : record.LoadDTMData();
                }
                if (data != null && data.Length > 0)
                    dtm.DataSet = data;
                Instance = dtm;
                if (PendingDataSet != null && _project.DtmRecord(DTMID) != null)
                    Save();
                Events.RaiseStateChanged(_project.DtmList, DTMID, DTMState, CommunicationError.None);
            }
            return new DtmProxy(this);
        }

        /// <summary>The frame's data of the DTM: an XML Dtm element with its id, type (program id, category, FDT version) and device type information.</summary>
        internal byte[] EngineeringData()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.AppendChild(WriteTo(doc));
            return System.Text.Encoding.UTF8.GetBytes(doc.OuterXml);
        }

        internal System.Xml.XmlElement WriteTo(System.Xml.XmlDocument doc)
        {
            System.Xml.XmlElement dtm = doc.CreateElement("Dtm");
            dtm.SetAttribute("id", DTMID);
            dtm.SetAttribute("progId", DTMTypeInfo.ProgId);
            dtm.SetAttribute("category", ((int)DTMTypeInfo.DTMType).ToString(System.Globalization.CultureInfo.InvariantCulture));
            dtm.SetAttribute("fdtVersion", DTMTypeInfo.FdtVersion == null ? "1.2" : DTMTypeInfo.FdtVersion.ToString());
            dtm.AppendChild(doc.CreateCDataSection(DTMTypeInfo.DeviceTypeInfoXml ?? string.Empty));
            return dtm;
        }

        /// <summary>The data set: the instance's when it runs, else the stored (or pending) one.</summary>
        internal byte[] CurrentDataSet()
        {
            if (Instance != null)
                return Instance.DataSet;
            if (PendingDataSet != null)
                return PendingDataSet;
            IDTMRecord2 record = _project.DtmRecord(DTMID);
            byte[] data = record == null ? null : record.LoadDTMData();
            if (data != null && data.Length > 0)
                return data;
            StandInDtm dtm = _project.Frame.CreateDtm(DTMTypeInfo.ProgId, DTMTypeInfo.Name);
            return dtm == null ? null : dtm.DataSet;
        }

        /// <summary>Stores the data set in the DTM's record (kept pending while the environment has no record for it).</summary>
        internal void Save()
        {
            if (Instance == null)
                return;
            IDTMRecord2 record = _project.DtmRecord(DTMID);
            if (record == null)
            {
                PendingDataSet = Instance.DataSet;
                return;
            }
            record.SaveDTMData(Instance.DataSet);
            PendingDataSet = null;
        }

        internal void Release(bool bSave)
        {
            if (Instance == null)
                return;
            if (bSave)
                Save();
            if (Instance.IsOnline)
                Instance.GoOffline();
            Instance = null;
            IsBusy = false;
            Events.RaiseStateChanged(_project.DtmList, DTMID, DTMStateEnum.NotCreated, CommunicationError.None);
        }
    }
}
