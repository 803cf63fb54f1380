/*
 * Turns parameter-list entries into serializable transport objects for the clipboard and rebuilds
 * entries from them. ClipBoardParameterHelper maps each entry to the transport class for its kind
 * (default parameter, delay or empty line) and records the Guid of the source editor. Each
 * transport keeps position, user-defined name and comment in the shared abstract base, plus the
 * data its kind needs. GetEntry creates a fresh entry through ParameterListUtilities and restores
 * those fields. Default entries are rebuilt by looking up the parameter again from the device's
 * config ID and address.
 */
using ALDARIO.Combivis.Base.ParameterList.Clipboard;
using ALDARIO.Combivis.ParameterModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDARIO.Combivis.Base.ParameterList.Utilities
{
    [Serializable]
    public class ClipBoardParameterHelper : IClipBoardParameterHelper
    {
        /// <summary>
        /// Parameterless form for serializers; starts with an empty content list and Guid.Empty.
        /// </summary>
        [Obsolete("Only for (de-)serialization!")]
        public ClipBoardParameterHelper()
            : this(Enumerable.Empty<IParameterListEntry>(), Guid.Empty) { }

        public ClipBoardParameterHelper(IEnumerable<IParameterListEntry> entries, Guid sourceEditorGuid)
        {
            // Entries of any other kind become null elements in ContentList.
            ContentList = new List<ParameterListEntryTransport>(entries.Select(e => getTransportModelForEntry(e)));
            SourceEditorGuid = sourceEditorGuid;
        }

        public List<ParameterListEntryTransport> ContentList { get; set; }
        public Guid SourceEditorGuid { get; set; }
        private ParameterListEntryTransport getTransportModelForEntry(IParameterListEntry entry)
        {
            var defaultEntry = entry as IDefaultParameterListEntry;
            if (defaultEntry != null)
            {
                return new DefaultParameterListEntryTransport(defaultEntry);
            }

            var delayEntry = entry as IDelayParameterListEntry;
            if (delayEntry != null)
            {
                return new DelayParameterListEntryTransport(delayEntry);
            }

            var emptyLineEntry = entry as IEmptyLineParameterListEntry;
            if (emptyLineEntry != null)
            {
                return new EmptyLineParameterListEntryTransport(emptyLineEntry);
            }
            return null;
        }

        /// <summary>
        /// Lazy: each enumeration calls GetEntry again and creates new entry objects, so two
        /// enumerations give distinct instances.
        /// </summary>
        public IEnumerable<IParameterListEntry> GetEntries()
        {
            return ContentList.Select(item => item.GetEntry());
        }
    }

    /// <summary>
    /// Stores the access mode as its int value and the device's ConfigID, so the parameter
    /// definition can be found again when the entry is rebuilt.
    /// </summary>
    [Serializable]
    public class DefaultParameterListEntryTransport : ParameterListEntryTransport
    {
        public DefaultParameterListEntryTransport()
        {
        }

        public DefaultParameterListEntryTransport(IDefaultParameterListEntry entry) : base(entry.PositionID, entry.UserDefinedName, entry.Comment)
        {
            OfflineValue = entry.OfflineValue;
            ReadWriteFlags = (int)entry.AccessMode;
            Address = entry.Address;
            UseCANOpenMode = entry.UseCANopenMode;
            SetCode = entry.SetCode;
            SubIndex = entry.SubIndex;
            ConfigID = entry.ListParameter.XML_Parameter.Device.ConfigID;
            DeviceReference = entry.DeviceReference;
        }

        public int OfflineValue { get; set; }
        public int ReadWriteFlags { get; set; }
        public int Address { get; set; }
        public bool UseCANOpenMode { get; set; }
        public int SetCode { get; set; }
        public byte SubIndex { get; set; }
        public int ConfigID { get; set; }
        public int DeviceReference { get; set; }

        /// <summary>
        /// Looks up device info by ConfigID and the parameter by Address, creates an entry with the
        /// saved device reference, offline value and comment, then restores access mode, set code,
        /// subindex, CAN-open flag, name and position, which the factory call does not take.
        /// </summary>
        public override IParameterListEntry GetEntry()
        {
            IDefaultParameterListEntry result = ParameterListUtilities.CreateParameterEntry(
                                                           ParameterModelUtilities.GetDeviceInfo(ConfigID).GetParameter(Address),
                                                           DeviceReference,
                                                           OfflineValue,
                                                           Comment);
            result.AccessMode = (ParameterAccessModes)ReadWriteFlags;
            result.SetCode = SetCode;
            result.SubIndex = SubIndex;
            result.UseCANopenMode = UseCANOpenMode;
            result.UserDefinedName = UserDefinedName;
            result.PositionID = PositionID;
            return result;
        }
    }

    [Serializable]
    public class DelayParameterListEntryTransport : ParameterListEntryTransport
    {
        /// <summary>
        /// Defaults: value 0, position -1, empty name and comment.
        /// </summary>
        public DelayParameterListEntryTransport() : this(0, -1, string.Empty, string.Empty)
        {
        }

        public DelayParameterListEntryTransport(IDelayParameterListEntry entry) : this(entry.OfflineValue, entry.PositionID, entry.UserDefinedName, entry.Comment) { }

        public DelayParameterListEntryTransport(int offlineValue, long positionID, string userDefinedName, string comment)
            : base(positionID, userDefinedName, comment)
        {
            OfflineValue = offlineValue;
        }

        public int OfflineValue { get; set; }

        /// <summary>
        /// Recreates a delay entry from the stored value and comment, then restores name and
        /// position.
        /// </summary>
        public override IParameterListEntry GetEntry()
        {
            IParameterListEntry result = ParameterListUtilities.CreateDelayEntry(OfflineValue, Comment);
            result.UserDefinedName = UserDefinedName;
            result.PositionID = PositionID;
            return result;
        }
    }

    [Serializable]
    public class EmptyLineParameterListEntryTransport : ParameterListEntryTransport
    {
        public EmptyLineParameterListEntryTransport() : this(-1, string.Empty, string.Empty)
        {
        }

        public EmptyLineParameterListEntryTransport(IEmptyLineParameterListEntry entry) : this(entry.PositionID, entry.UserDefinedName, entry.Comment) { }

        public EmptyLineParameterListEntryTransport(long positionID, string userDefinedName, string comment) : base(positionID, userDefinedName, comment) { }

        /// <summary>
        /// An empty line carries only its comment, name and position.
        /// </summary>
        public override IParameterListEntry GetEntry()
        {
            IParameterListEntry result = ParameterListUtilities.CreateEmptyLineEntry(Comment);
            result.UserDefinedName = UserDefinedName;
            result.PositionID = PositionID;
            return result;
        }
    }

    [Serializable]
    public abstract class ParameterListEntryTransport
    {
        public abstract IParameterListEntry GetEntry();

        public ParameterListEntryTransport(long positionID, string userDefinedName, string comment)
        {
            PositionID = positionID;
            UserDefinedName = userDefinedName;
            Comment = comment;
        }

        /// <summary>
        /// Default position -1 with empty strings; the subclasses' parameterless constructors chain
        /// to these same values.
        /// </summary>
        public ParameterListEntryTransport() : this(-1, string.Empty, string.Empty) { }

        public long PositionID { get; set; }
        public string UserDefinedName { get; set; }
        public string Comment { get; set; }
    }
}
