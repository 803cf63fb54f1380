// Written for this build: access to part 091's parameter-list and entry factories (by their type guids), from their callers.
using System;
using System.Collections.Generic;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Base.ParameterList.Utilities
{
    /// <summary>Creates parameter lists and their entries through the factories the component manager holds.</summary>
    public static class ParameterListUtilities
    {
        private static readonly Guid GUID_ParameterListFactory = new Guid("{81E5629B-32D3-4104-8C53-625B3E59EACE}");
        private static readonly Guid GUID_ParameterListEntryFactory = new Guid("{A30D45B5-D972-4C33-AE79-C3756CE72363}");

        private static IParameterListFactory _listFactory;
        private static IParameterListEntryFactory _entryFactory;

        public static IParameterListFactory ListFactory
        {
            get { return _listFactory ?? (_listFactory = ComponentManager.Singleton.CreateInstance<IParameterListFactory>(GUID_ParameterListFactory)); }
        }

        public static IParameterListEntryFactory EntryFactory
        {
            get { return _entryFactory ?? (_entryFactory = ComponentManager.Singleton.CreateInstance<IParameterListEntryFactory>(GUID_ParameterListEntryFactory)); }
        }

        public static IPelteVia CreateParameterListObject()
        {
            return ListFactory.CreateParameterListObject();
        }

        public static Guid AddNewParameterListToProject(int projectHandle, Guid parentObjectGuid, string objectName, IEnumerable<IParameterListEntry> entries, IEnumerable<int> configIDs, string comment, bool openEditor = false, bool blocking = false)
        {
            return ListFactory.AddNewParameterListToProject(projectHandle, parentObjectGuid, objectName, entries, configIDs, comment, openEditor);
        }

        public static IEmptyLineParameterListEntry CreateEmptyLineEntry(string comment = "")
        {
            return EntryFactory.CreateEmptyLineEntry(comment);
        }

        public static IDelayParameterListEntry CreateDelayEntry(int value, string comment = "")
        {
            return EntryFactory.CreateDelayEntry(value, comment);
        }

        public static IDefaultParameterListEntry CreateParameterEntry(IXML_ParameterBaseViewModel xmlParameter, int deviceReference, string comment = "")
        {
            return EntryFactory.CreateParameterEntry(xmlParameter, deviceReference, comment);
        }

        /// <summary>A new entry of the parameter with this (offline) value.</summary>
        public static IDefaultParameterListEntry CreateParameterEntry(IXML_ParameterBaseViewModel xmlParameter, int deviceReference, int value, string comment)
        {
            IDefaultParameterListEntry entry = EntryFactory.CreateParameterEntry(xmlParameter, deviceReference, comment);
            entry.OfflineValue = value;
            return entry;
        }

        /// <summary>A copy of the entry (through its stored item) that is not yet in a list.</summary>
        public static T CopyEntry<T>(this T entry) where T : IParameterListEntry
        {
            return (T)EntryFactory.CopyEntry(entry);
        }

        public static IDefaultParameterListEntry CreateParameterEntry(IKEBDeviceParameter aldarioParameter, string comment = "")
        {
            return EntryFactory.CreateParameterEntry(aldarioParameter, comment);
        }

    }
}
