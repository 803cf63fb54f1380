// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using Fdt;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;

namespace OEMFDTContainer.Runtime.DbAdapterConverter
{
    /// <summary>
    /// Copies a project of the older database layout into a new project record of the environment's database: the
    /// project's data and attributes, each DTM's data set, data and attributes, each topology node's data and attributes.
    /// </summary>
    internal class DbAdapterConverter : IDbAdapterConverter
    {
        IEnvironment _environment;
        ILogEventListener _log;

        public void Initialize(IEnvironment environment, ILogEventListener logListener)
        {
            _environment = environment ?? throw new ArgumentNullException("environment");
            _log = logListener;
        }

        public IProjectRecord2 Convert(IProjectRecord oldRecord, string projectName, ProgressCallback progressCallback, AsyncCallback asyncCallback, object asyncState)
        {
            if (_environment == null)
                throw new InvalidOperationException("The converter has not been initialized.");
            IProjectRecord2 record = _environment.Database.CreateNewProjectRecord(projectName, null);
            record.SaveEngineeringData(oldRecord.LoadEngineeringData(oldRecord.ProjectID));
            record.SaveCustomAttributes(oldRecord.LoadCustomAttributes(oldRecord.ProjectID));
            int nCount = oldRecord.DTMTable.Count();
            for (int i = 0; i < nCount; i++)
            {
                IDTMRecord oldDtm = oldRecord.DTMTable[i];
                IDTMRecord2 dtm = record.DTMTable[oldDtm.DTMID] ?? record.DTMTable.Add(oldDtm.DTMID);
                if (dtm == null)
                    continue;
                dtm.SaveDTMData(oldDtm.LoadDTMData(oldDtm.DTMID));
                dtm.SaveEngineeringData(oldDtm.LoadEngineeringData(oldDtm.DTMID));
                dtm.SaveCustomAttributes(oldDtm.LoadCustomAttributes(oldDtm.DTMID));
                if (progressCallback != null)
                    progressCallback(new ProgressInfo(oldDtm.DTMID, (i + 1) * 100 / nCount), asyncState);
            }
            for (int i = 0; i < oldRecord.TopologyTable.Count(); i++)
            {
                ITopologyRecord oldNode = oldRecord.TopologyTable[i];
                ITopologyRecord2 node = record.TopologyTable[oldNode.NodeID] ?? record.TopologyTable.Add(oldNode.NodeID);
                if (node == null)
                    continue;
                node.SaveEngineeringData(oldNode.LoadEngineeringData(oldNode.NodeID));
                node.SaveCustomAttributes(oldNode.LoadCustomAttributes(oldNode.NodeID));
            }
            if (_log != null)
                _log.LogEvent(LogEventTypeEnum.Info, "DbAdapterConverter", "The FDT project '" + projectName + "' was converted.");
            if (asyncCallback != null)
                asyncCallback(null);
            return record;
        }
    }
}
