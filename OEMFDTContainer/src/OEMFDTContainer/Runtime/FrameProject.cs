// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using Fdt.Dtm;
using OEMFDTContainer.Runtime.Callbacks;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// A frame project: its DTMs and topology. The project record's engineering data holds both (an XML FrameProject
    /// element: a Dtm element per DTM with its type, a Node element per topology node); each DTM's data set is kept in its
    /// DTM record.
    /// </summary>
    internal class FrameProject : IFrameProject
    {
        readonly RuntimeFrame _frame;

        public FrameProject(RuntimeFrame frame, IProjectRecord2 record)
        {
            _frame = frame;
            Record = record;
            DtmList = new DtmList(this);
            TopologyImpl = new Topology(this);
        }

        internal IProjectRecord2 Record { get; private set; }

        internal RuntimeFrame Frame
        {
            get { return _frame; }
        }

        internal DtmList DtmList { get; private set; }

        internal Topology TopologyImpl { get; private set; }

        public string ProjectID
        {
            get { return Record.ProjectID; }
        }

        public string ProjectName
        {
            get { return Record.ProjectName; }
        }

        public IDTMList DTMs
        {
            get { return DtmList; }
        }

        public ITopology Topology
        {
            get { return TopologyImpl; }
        }

        /// <summary>The record of the DTM (made when the environment has none yet); null when the environment has no place for it.</summary>
        internal IDTMRecord2 DtmRecord(string dtmId)
        {
            IDTMRecord2 record = Record.DTMTable[dtmId];
            if (record == null)
                record = Record.DTMTable.Add(dtmId);
            return record;
        }

        public void SaveProject(bool bSaveDtms)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("FrameProject");
            doc.AppendChild(root);
            foreach (DtmListItem item in DtmList.Items)
            {
                root.AppendChild(item.WriteTo(doc));
                if (bSaveDtms && item.IsRunning)
                    item.Save();
            }
            TopologyImpl.Write(root);
            Record.SaveEngineeringData(Encoding.UTF8.GetBytes(doc.OuterXml));
        }

        /// <summary>Reads the DTMs and topology from the project record.</summary>
        internal void Load()
        {
            byte[] data = Record.LoadEngineeringData();
            if (data == null || data.Length == 0)
                return;
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            try
            {
                doc.LoadXml(Encoding.UTF8.GetString(data));
            }
            catch (XmlException)
            {
                _frame.Log(LogEventTypeEnum.Error, ProjectName, "The FDT project's data cannot be read.");
                return;
            }
            if (doc.DocumentElement == null || doc.DocumentElement.Name != "FrameProject")
                return;
            foreach (XmlNode node in doc.DocumentElement.ChildNodes)
            {
                XmlElement dtm = node as XmlElement;
                if (dtm == null || dtm.Name != "Dtm")
                    continue;
                TypeInfoProvider info = TypeInfoProvider.Create((DtmCategory)int.Parse(dtm.GetAttribute("category"), CultureInfo.InvariantCulture),
                    dtm.GetAttribute("progId"), dtm.InnerText, FDTVersion.Parse(dtm.GetAttribute("fdtVersion")));
                DtmList.Add(new DtmListItem(this, dtm.GetAttribute("id"), info));
            }
            TopologyImpl.Read(doc.DocumentElement);
        }

        public void DisposeRequest(bool bCleanUp)
        {
            foreach (IDTMListItem item in DtmList.GetRunningItems())
                DtmList.DisposeDTM(item.DTMID, false, true);
            _frame.Forget(this);
        }
    }
}
