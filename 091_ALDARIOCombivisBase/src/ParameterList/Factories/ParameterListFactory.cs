namespace ALDARIO.Combivis.Base.ParameterList.Factories
{
    using System;
    using ALDARIO.Combivis.Base.ParameterList.StorageModel;
    using PELTELOR.ElreVia.Core.Components; using PELTELOR.ElreVia.Core;
    using System.Collections.Generic;
    using System.Linq;
    using ALDARIO.Combivis.Base.ParameterList.Utilities;
    using ALDARIO.Combivis.Utilities;
    using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

    [TypeGuid("{81E5629B-32D3-4104-8C53-625B3E59EACE}")]
    public class ParameterListFactory : IParameterListFactory
    {
        /// <summary>
        /// Create a new parameterList object
        /// </summary>
        /// <returns>A ParameterList to connect with View- or StorafeModel</returns>
        public IPelteVia CreateParameterListObject()
        {
            return new PelteVia(true);
        }

        /// <summary>
        /// Create a new parameterList object
        /// It is define the entries and the SerializationParas
        /// </summary>
        /// <param name="entries">A List with the parameters</param>
        /// <returns>A ParameterList to connect with View- or StorafeModel</returns>
        public IPelteVia CreateParameterListObject(IEnumerable<IParameterListEntry> entries, IEnumerable<int> configIDs, string comment)
        {
            var paraListObject = new PelteVia(true)
            {
                SerializationParas = new ALDARIOParameterListSerializationHelper(entries.Select(e => e.GetStorageModelEntry())),
                DestCfgids = configIDs.ToList(),
                Comment = comment
            };
            foreach (var entry in entries)
            {
                // Positions are numbered in list order from the counter in the new object, and the
                // counter is advanced for each entry.
                entry.PositionID = paraListObject.LastUsedPositionId++;
            }
            return paraListObject;
        }

        public Guid AddParameterListToProject(int projectHandle, Guid parentObjectGuid, string objectName, IPelteVia listToAdd, bool openEditor = false)
        {
            // To add a parameterlist to the project...

            Guid guid = Guid.Empty;
            // The unique name is resolved in the given project, but the object is added to the
            // primary project. The two only agree when projectHandle is the primary project.
            objectName = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetUniqueName(projectHandle,
                parentObjectGuid,
                ALDARIOCommonConstants.GUID_NAMESPACE,
                objectName,
                out guid); // ... by getting a unique name

            Guid newObjectGuid = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.AddObject(PELTELOR.ElreVia.Core.SystemInstances.Engine.Projects.PrimaryProject.Handle,
                parentObjectGuid,
                Guid.NewGuid(),
                listToAdd, // ... by taking a new entry and adding the default deviceParameter to the parameterList
                objectName,
                -1); //insert index -1 = add at the end

            if (openEditor)
            {
                // Open ParameterEditor
                PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, newObjectGuid);
                PELTELOR.ElreVia.Core.SystemInstances.Engine.Frame.OpenEditorView(mos, Guid.Empty, string.Empty);
            }

            return newObjectGuid;
        }

        public Guid AddNewParameterListToProject(int projectHandle, Guid parentObjectGuid, string objectName, IEnumerable<IParameterListEntry> entries, IEnumerable<int> configIDs, string comment, bool openEditor = false)
        {
            IPelteVia newList = CreateParameterListObject(entries, configIDs, comment);
            return AddParameterListToProject(projectHandle, parentObjectGuid, objectName, newList, openEditor);
        }

        public List<IParameterListEntry> GetCompleteListParameters(CompleteListSortMode sortMode, ushort deviceRef, bool includeOperatorParameters)
        {
            // A handle of -1 is passed to the lookup here, which differs from the project handle
            // used during import.
            int cfg = ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceRef, -1);
            var paras = CompleteListHelper.CreateCompleteListParameters(sortMode, cfg, deviceRef, true);

            if (includeOperatorParameters)
            {
                // add an empty line to seperate the complete list from the complete.op list
                paras.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
                cfg = ObjectAndDeviceTreeHelper.GetOperatorCfgIdForDeviceReference(deviceRef, -1);
                paras.AddRange(CompleteListHelper.CreateCompleteListParameters(sortMode, cfg, deviceRef, true));
            }

            return paras;
        }
    }
}
