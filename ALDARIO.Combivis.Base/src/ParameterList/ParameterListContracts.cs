// Written for this build: the parameter-list model contracts of the ALDARIO base plug-in (part 091), from their callers.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace ALDARIO.Combivis.Base.ParameterList
{
    /// <summary>The columns of a parameter list; the other names are the spellings other pieces use for the same column.</summary>
    public enum ParameterListColumnIndex
    {
        Index = 0,
        DeviceRef = 1,
        DeviceName = 2,
        Address = 3,
        SubIndex = 4,
        SetCode = 5,
        RW_Mode = 6,
        IDText = 7,
        DefaultParameterName = 8,
        UserDefinedName = 9,
        Value = 10,
        CommDisplay = 11,
        Comment = 12,
        Caption = 13,
        SequenceNumber = Index,
        Device = DeviceRef,
        ParamAddress = Address,
        Subindex = SubIndex,
        ParamSubIndex = SubIndex,
        Set = SetCode,
        ParamSet = SetCode,
        RW = RW_Mode,
        RWFlags = RW_Mode,
        Flags = RW_Mode,
        ParamReadWrite = RW_Mode,
        ParamIDText = IDText,
        Name = DefaultParameterName,
        ParamOriginalName = DefaultParameterName,
        UserDefName = UserDefinedName,
        ParamUserName = UserDefinedName,
        OfflineValue = Value,
        ParamValue = CommDisplay,
        ParamWLUpDownValue = Value,
        OnlineValue = CommDisplay,
        ParamComment = Comment,
        // Spellings of the parameter-list editor's pieces (each names the columns its own way).
        Invalid = -1,
        COLUMN_INVALID = Invalid,
        RowIndex = Index,
        NodeIndex = Index,
        COLUMN_POSITION = Index,
        DevRef = DeviceRef,
        DeviceReference = DeviceRef,
        DeviceReferenceValue = DeviceRef,
        ParameterAddress = Address,
        COLUMN_PARAM_ADDRESS = Address,
        COLUMN_INDEX = Address,
        ParameterSubIndex = SubIndex,
        COLUMN_SUBINDEX = SubIndex,
        ParameterSet = SetCode,
        ParamSetI = SetCode,
        COLUMN_SET_CODE = SetCode,
        ReadWriteFlags = RW_Mode,
        AccessFlags = RW_Mode,
        AccessMode = RW_Mode,
        ParameterIdText = IDText,
        ParamID = IDText,
        AldarioName = DefaultParameterName,
        OriginalName = DefaultParameterName,
        ParameterName = DefaultParameterName,
        COLUMN_PARAM_NAME = DefaultParameterName,
        ParamUsrName = UserDefinedName,
        UserDefParameterName = UserDefinedName,
        DisplayName = UserDefinedName,
        ParameterOfflineValue = Value,
        EditUpDownloadValue = Value,
        COLUMN_OFFLINE_VALUE = Value,
        ParameterOnlineValue = CommDisplay,
        COLUMN_MONITOR = CommDisplay,
        COLUMN_COMMENT = Comment,
        // Columns other editors of the family have; this list has none of them (never visible: no bit of the column mask).
        SourceCfgId = 20,
        AssemblyStatus = 21,
        PErrorText = 22,
        ParamSetICalc = 23,
        Direction = 24,
        PreValue = 25,
        COLUMN_CHECKSUM = 26,
        COLUMN_PARAM_MIN_VALUE = 27,
        COLUMN_PARAM_MAX_VALUE = 28,
        COLUMN_PARAM_VALUE = 29,
    }

    /// <summary>The kind of an entry of a parameter list (stored as "SpecialType").</summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{209881DB-93C1-42F4-9F63-8FC64B8CC5D1}")]
    public enum SpecialListParameterType
    {
        param = 0,
        emptyLine = 1,
        delay = 2,
        /// <summary>A set pointer parameter (written by converters; no storage item of its own).</summary>
        SetPointer = 3,
        /// <summary>An entry of another device family's list (shown with its device name).</summary>
        IRMDeviceEntry = 4,
        Default = param,
        DefaultListParameter = param,
        Parameter = param,
        EmptyLine = emptyLine,
        Delay = delay,
        // Spellings of the parameter-list editor's pieces.
        DefaultParameter = param,
        ListParameter = param,
        PARAM = param,
        def = param,
        Headline = emptyLine,
        WaitForTime = delay,
        RequestDelay = delay,
    }

    /// <summary>How an entry's parameter is read and written in up- and download (stored as "ReadWriteFlags").</summary>
    [Flags]
    public enum ParameterAccessModes
    {
        Default = 0,
        WriteOnly = 1,
        WriteAlways = 2,
        ReadOnlyForUpDownload = 4,
        /// <summary>Not shown in the list's editor (written with the list, e.g. start program of a complete list).</summary>
        HiddenParameter = 8,
        /// <summary>Written to the device's flash (set pointers of a complete list).</summary>
        AccessModeFlash = 16,
        None = Default,
        ReadWrite = Default,
        Read = ReadOnlyForUpDownload,
        ReadOnly = ReadOnlyForUpDownload,
        Write = WriteOnly,
        ReadWrite_CANDirect = WriteOnly,
        WriteOnly_CANDirect = WriteAlways,
    }

    /// <summary>Order of the parameters of a complete list.</summary>
    public enum CompleteListSortMode
    {
        ParameterNumbers = 0,
        SetsTogether = 1,
        ParametersTogether = 2,
        /// <summary>Every parameter once, the sets selected through the set pointer.</summary>
        Indirect = 3,
        Numbers = ParameterNumbers,
    }

    /// <summary>File kinds a parameter list is imported from.</summary>
    public enum ParameterListFileTypes
    {
        Invalid = 0,
        CVXPL = 1,
        DW5 = 2,
        WR5 = 3,
    }

    /// <summary>One row of a parameter list.</summary>
    public interface IParameterListEntry : INotifyPropertyChanged
    {
        GenericObject2 GetStorageModelEntry();
        string GetColumnContent(ParameterListColumnIndex column);
        bool IsColumnEditable(ParameterListColumnIndex column);
        int DeviceReference { get; set; }
        long PositionID { get; set; }
        string Comment { get; set; }
        int Index { get; set; }
        string UserDefinedName { get; set; }
        bool ShouldSerializeUserDefinedName();
        SpecialListParameterType Type { get; }
    }

    /// <summary>A row holding a device parameter.</summary>
    public interface IDefaultParameterListEntry : IParameterListEntry
    {
        ParameterAccessModes AccessMode { get; set; }
        IKEBDeviceParameter ListParameter { get; }
        bool UseCANopenMode { get; set; }
        string DeviceName { get; }
        int Address { get; }
        byte SubIndex { get; set; }
        int SetCode { get; set; }
        int OfflineValue { get; set; }
        string OfflineDeviceValue { get; }
        void FixExplicitServiceMode();
        void ResetParameterInformation();
    }

    /// <summary>A row that waits (value in ms) or asks the user (value below 0).</summary>
    public interface IDelayParameterListEntry : IParameterListEntry
    {
        int OfflineValue { get; set; }
    }

    /// <summary>An empty row (a separator with a comment).</summary>
    public interface IEmptyLineParameterListEntry : IParameterListEntry
    {
    }

    /// <summary>The runtime view of a parameter list object.</summary>
    public interface IParameterList
    {
        IPelteVia ListObject { get; }
        string Name { get; }
        string Comment { get; set; }
        List<int> ColumnWidths { get; set; }
        List<int> ValidDestinationConfigIDs { get; }
        bool MonitorVisibleParameters { get; set; }
        bool MonitorSelectedParams { get; set; }
        ObservableCollection<IParameterListEntry> Entries { get; }
        void SetNewStorageModel(IPelteVia newStorageModel);
        void SuspendEntriesUpdates();
        void ResumeEntriesUpdates();
    }

    /// <summary>The parameter list object of the project.</summary>
    public interface IPelteVia : IObject
    {
        string Comment { get; set; }
        long LastUsedPositionId { get; set; }
        List<int> ColumnWidths { get; set; }
        List<int> DestCfgids { get; set; }
        IParameterList GetViewModel();
    }

    /// <summary>Creates parameter list objects and adds them to a project.</summary>
    public interface IParameterListFactory
    {
        IPelteVia CreateParameterListObject();
        IPelteVia CreateParameterListObject(IEnumerable<IParameterListEntry> entries, IEnumerable<int> configIDs, string comment);
        Guid AddParameterListToProject(int projectHandle, Guid parentObjectGuid, string objectName, IPelteVia listToAdd, bool openEditor = false);
        Guid AddNewParameterListToProject(int projectHandle, Guid parentObjectGuid, string objectName, IEnumerable<IParameterListEntry> entries, IEnumerable<int> configIDs, string comment, bool openEditor = false);
        List<IParameterListEntry> GetCompleteListParameters(CompleteListSortMode sortMode, ushort deviceRef, bool includeOperatorParameters);
    }

    /// <summary>Creates the entries of a parameter list.</summary>
    public interface IParameterListEntryFactory
    {
        IEmptyLineParameterListEntry CreateEmptyLineEntry(string comment = "");
        IDelayParameterListEntry CreateDelayEntry(int value, string comment = "");
        IDefaultParameterListEntry CreateParameterEntry(IXML_ParameterBaseViewModel xmlParameter, int deviceReference, string comment = "");
        IDefaultParameterListEntry CreateParameterEntry(IKEBDeviceParameter aldarioParameter, string comment = "");
        IParameterListEntry CopyEntry(IParameterListEntry entry);
    }

    /// <summary>The page of the "add object" dialog that creates a parameter list.</summary>
    public interface IParameterListFactoryControl : IObjectFactory
    {
        void PresetImportFile(string importFilePath);
    }

    /// <summary>Opens parameter list files of other programs as new parameter lists.</summary>
    public interface IInstantImporter
    {
        IEditorView CreateAndOpenCVXPLFile(string filePath);
        IEditorView CreateAndOpenDW5File(string filePath);
        IEditorView CreateAndOpenWR5File(string filePath);
        ParameterListFileTypes GetFileType(string filename);
        IEditorView CreateAndOpenParameterListFile(string filename);
    }

    /// <summary>A parameter list in the XML exchange format.</summary>
    public interface IXmlParameterListImExporter
    {
        void SetParameterList(IParameterList parameterListViewModel);
        void ImportXML(string filePath, Dictionary<ushort, ushort> deviceAssignment);
        bool ExportXML();
    }
}
