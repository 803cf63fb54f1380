/*
 * Storage-model root of a parameter list that sits under a device object. Its rows live in
 * SerializationParas as a flat list of storage items. Column widths, watch flags, allowed
 * destination config ids and the last used position id are kept as separate serialized properties.
 * GetViewModel wraps this object in a new ParameterList on every call, and GetContentString and
 * GetPositionText find rows through that view model by position id. AcceptsParentObject seeds
 * DestCfgids from the parent device while the list is empty, and DestinationConfgIDIsAllowed grows
 * that set, asking the user about ids it does not know yet.
 */
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Controls.Dialogs;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Storage;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Linq;
using ALDARIO.Combivis.Base.ParameterList.ViewModel;
using ALDARIO.Combivis.Utilities;
using ALDARIO.Combivis.Options;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.ParameterList.StorageModel
{
    [TypeGuid("{A959E29B-3DDA-4498-8992-F5AD25CA9B1D}")]
    [StorageVersion("0.0.0.0")]
    public class PelteVia : GenericObject2, IPelteVia
    {
        /// <summary>
        /// Default widths of the thirteen columns. GetDefaultColumnWidths returns them in the same
        /// order as they are declared here.
        /// </summary>
        public const int DefaultColumnWidth_Index = 35;
        public const int DefaultColumnWidth_DeviceReference = 41;
        public const int DefaultColumnWidth_DeviceName = 60;
        public const int DefaultColumnWidth_Address = 57;
        public const int DefaultColumnWidth_SubIndex = 38;
        public const int DefaultColumnWidth_Set = 38;
        public const int DefaultColumnWidth_RWFlags = 36;
        public const int DefaultColumnWidth_IdText = 44;
        public const int DefaultColumnWidth_Name = 120;
        public const int DefaultColumnWidth_UserDefinedName = 120;
        public const int DefaultColumnWidth_OfflineValue = 140;
        public const int DefaultColumnWidth_OnlineValue = 140;
        public const int DefaultColumnWidth_Comment = 100;

        /// <summary>
        /// Builds one width per column in a fixed order. With considerOptions true, a column
        /// switched off in the base options gets width 0; for example, with ParaListColumnSet off,
        /// the sixth entry is 0 instead of 38. With considerOptions false, every entry is its
        /// default width.
        /// </summary>
        public static List<int> GetDefaultColumnWidths(bool considerOptions)
        {
            return new List<int>
            {
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnIdx)? DefaultColumnWidth_Index: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnDref)? DefaultColumnWidth_DeviceReference: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnDeviceName)? DefaultColumnWidth_DeviceName: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnAddress)? DefaultColumnWidth_Address: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnSubIndex)? DefaultColumnWidth_SubIndex: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnSet)? DefaultColumnWidth_Set: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnRWFlags)? DefaultColumnWidth_RWFlags: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnIDText)? DefaultColumnWidth_IdText: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnName)? DefaultColumnWidth_Name: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnUserDefName)? DefaultColumnWidth_UserDefinedName: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnOfflineValue)? DefaultColumnWidth_OfflineValue: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnOnlineValue)? DefaultColumnWidth_OnlineValue: 0,
                (!considerOptions || OptionAccess.BaseOptions.ParaListColumnComment)? DefaultColumnWidth_Comment: 0
            };
        }

        /// <summary>
        /// ALDARIO ParameterList uses his own local unique id generator because it's serialisation uses the
        /// helper class (look to SerializationParas property).
        /// </summary>

        private IUniqueIdGenerator _idGenerator = new LocalUniqueIdGenerator();
        /// <summary>
        /// Backing field of MetaObject; nothing in this class assigns it except the setter.
        /// </summary>
        private IMetaObject _metaObject;
        private string _comment = string.Empty;
        /// <summary>
        /// Config ids that DestinationConfgIDIsAllowed accepts without asking the user, before
        /// adding them to DestCfgids.
        /// </summary>
        private List<int> _sourceCfgids = new List<int>();

        [Obsolete("ONLY FOR (DE-)SERIALIZATION!")]
        public PelteVia()
        {
            // Sets the defaults for a fresh object: an empty entry list, column widths taken from
            // the current options, on-screen watching on and no destination config ids.
            SerializationParas = new ALDARIOParameterListSerializationHelper();
            ColumnWidths = GetDefaultColumnWidths(true);
            WatchSelectedParams = false;
            WatchOnScreenParams = true;
            DestCfgids = new List<int>();
            ExplicitServiceModeFixed = false;
        }

        public PelteVia(bool explicitSetMode) : this()
        {
            // Runs after the parameterless constructor, so it overrides the false set there.
            ExplicitServiceModeFixed = explicitSetMode;
        }

        #region IBaseObject
        public bool AcceptsChildObject(Type childObjectType)
        {
            // Refuses every child type, so a parameter list never takes child objects.
            return false;
        }
        #endregion

        private bool addConfgIDToDestinationConfgIDsIsAllowed(int cfgid)
        {
            // Blocks on a yes/no dialog naming the config id and returns true only when the user
            // picks Yes.
            ALDARIODialogResult result = ALDARIODialogs.Show(ALDARIODialogType.YesNo, Resources.rsParameterListAddCfgidToDestCfgidsCaption, string.Format(Resources.rsParameterListAddCfgidToDestCfgids, cfgid), ALDARIODialogImage.Question);
            return result == ALDARIODialogResult.Yes;
        }

        public bool DestinationConfgIDIsAllowed(int cfgid)
        {
            // Negative ids are rejected at once, while 0 passes this check. An id already in
            // DestCfgids passes without change. An id in _sourceCfgids, or one the user confirms,
            // is appended and then passes. Example: with DestCfgids {5}, 5 returns true; 7 opens
            // the dialog, and Yes adds 7, so the next query for 7 no longer asks.
            if (cfgid >= 0)
            {
                if (DestCfgids.Contains(cfgid))
                {
                    return true;
                }
                else if (_sourceCfgids.Contains(cfgid) || addConfgIDToDestinationConfgIDsIsAllowed(cfgid))
                {
                    DestCfgids.Add(cfgid);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else return false;
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // A null parent is accepted.
            if (null == parentObject) return true;

            // Any parent that fails IsAldarioDeviceObject is refused; the casts below rely on this
            // check.
            if (!parentObject.IsAldarioDeviceObject())
                return false;

            int configid = (parentObject as IDeviceObject).GetConfigIDForDeviceObject();
            int operatorconfigid = (parentObject as IDeviceObject).GetOperatorCfgIDForDeviceObject();

            // Only positive ids are collected. For example, config id 12 with operator id 0 gives
            // {12}.
            List<int> cfgidsSrc = new List<int>();
            if (configid > 0)
                cfgidsSrc.Add(configid);
            if (operatorconfigid > 0)
                cfgidsSrc.Add(operatorconfigid);

            // DestCfgids is replaced only while the list has no entries, so a filled list keeps
            // its own destinations. After the device check the method returns true either way.
            if (SerializationParas.Count == 0)
                DestCfgids = cfgidsSrc;

            return true;
        }

        public bool CanRename
        {
            get { return true; }
        }

        public bool CheckName(string name)
        {
            return !string.IsNullOrWhiteSpace(name);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            // Returns -1 when the parent is refused; otherwise the number of child objects, or 0
            // for null.
            if (!AcceptsParentObject(parentObject))
                return -1;

            return childObjects != null ? childObjects.Length : 0;
        }

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public string GetContentString(ref long position, ref int length, bool word)
        {
            long posi;
            short a;
            // SplitPosition splits position into a position id and a short part that is not used
            // here.
            PositionHelper.SplitPosition(position, out posi, out a);

            // A position id of 0 or less, or one matching no row, returns an empty string and
            // leaves length unchanged. Otherwise the Name column text is returned, length is set
            // to its length, and position is not modified.
            if (posi > 0)
            {
                // A new view model is built for each call, and the first row with a matching
                // PositionID wins.
                var pli = GetViewModel().Entries.FirstOrDefault(e => e.PositionID == posi);
                if (pli != null)
                {
                    var c = pli.GetColumnContent(ParameterListColumnIndex.Name);
                    length = c.Length;
                    return c;
                }
            }

            return string.Empty;
        }

        public string GetPositionText(long position)
        {
            long posi;
            short a;
            PositionHelper.SplitPosition(position, out posi, out a);

            // Uses the same lookup as GetContentString, but returns the Index column text.
            if (posi > 0)
            {
                var pli = GetViewModel().Entries.FirstOrDefault(e => e.PositionID == posi);
                if (pli != null)
                {
                    return pli.GetColumnContent(ParameterListColumnIndex.Index);
                }
            }

            return string.Empty;
        }

        public void HandleRenamed()
        {
        }

        public IMetaObject MetaObject
        {
            get { return _metaObject; }
            set { _metaObject = value; }
        }

        public Guid Namespace
        {
            get { return ALDARIOCommonConstants.GUID_NAMESPACE; }
        }

        /// <summary>
        /// Each list has its own generator instance, kept in _idGenerator.
        /// </summary>
        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return _idGenerator; }
        }

        #region Implement ICloneable
        public void AdoptSerializedProperties(PelteVia otherObject)
        {
            // Collections get new containers, so adding or removing items in one list does not
            // touch the other, but the entry objects themselves are shared. MetaObject, the id
            // generator and _sourceCfgids are not copied.
            SerializationParas = new ALDARIOParameterListSerializationHelper(otherObject.SerializationParas);
            Comment = otherObject.Comment;
            WatchSelectedParams = otherObject.WatchSelectedParams;
            WatchOnScreenParams = otherObject.WatchOnScreenParams;
            DestCfgids = new List<int>(otherObject.DestCfgids);
            LastUsedPositionId = otherObject.LastUsedPositionId;
            ColumnWidths = new List<int>(otherObject.ColumnWidths);
            ExplicitServiceModeFixed = otherObject.ExplicitServiceModeFixed;
        }
        #endregion

        #region IArchivable Members
        /// <summary>
        /// Rows are stored under the name "Parameters" and marked for deep duplication.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("Parameters")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public ALDARIOParameterListSerializationHelper SerializationParas { get; set; }

        #region ElementsToSerialize
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("Comment")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Comment { get { return _comment ?? string.Empty; } set { _comment = value; } }

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("WatchSelectedParams")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool WatchSelectedParams { get; set; }

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("WatchOnScreenParams")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public bool WatchOnScreenParams { get; set; }

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("DestCfgids")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public List<int> DestCfgids { get; set; }

        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("LastUsedPositionId")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public long LastUsedPositionId { get; set; }

        /// <summary>
        /// Holds one width per column, in the order that GetDefaultColumnWidths produces.
        /// </summary>
        [StorageVersion("0.0.0.0")]
        [DefaultSerialization("ColumnWidths")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public List<int> ColumnWidths { get; set; }

        /// <summary>
        /// Both constructors still set this flag, even though it is marked Obsolete.
        /// </summary>
        [StorageVersion("6.1.3.5")]
        [DefaultSerialization("ExplicitServiceModeFixed")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        [Obsolete("Do not use this any more. Check each entry on it's own instead!")]
        public bool ExplicitServiceModeFixed { get; set; }
        #endregion
        #endregion

        #region interface of domain objects
        public IParameterList GetViewModel()
        {
            // Returns a new ParameterList over this object on every call; nothing is cached.
            return new ViewModel.ParameterList(this);
        }
        #endregion

        /// <summary>
        /// Class that handles unique id management inside of list parameter object
        /// </summary>
        private class LocalUniqueIdGenerator : DefaultUniqueIdGenerator, IUniqueIdGenerator
        {
            #region interface IUniqueIdGenerator

            /// <summary>
            /// Each explicit interface member forwards to the matching DefaultUniqueIdGenerator
            /// base method.
            /// </summary>
            void IUniqueIdGenerator.Reset()
            {
                base.Reset();
            }

            long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
            {
                return base.GetNext(bMarkAsUsed);
            }

            void IUniqueIdGenerator.Use(long nId)
            {
                base.Use(nId);
            }

            bool IUniqueIdGenerator.IsUsed(long nId)
            {
                return base.IsUsed(nId);
            }

            void IUniqueIdGenerator.RestoreFromString(string st)
            {
                base.RestoreFromString(st);
            }

            string IUniqueIdGenerator.StoreToString()
            {
                return base.StoreToString();
            }

            #endregion
        }
    }
}
