/*
 * Supplies the shared frame for the list converters: a subclass states its conversion Mode and
 * yields new entries from GetNewParameterlistEntries, while this base checks the settings, keeps
 * the conversion log and offers set-pointer and display helpers. The constructor accepts settings
 * only when their Mode matches the subclass's Mode. Subclasses call AddLogEntry for each entry
 * they copy, convert, skip or insert. Each call appends to Log and raises LogEntryAdded at once,
 * so while the subclasses produce entries lazily, the log grows only as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Parameter; using IXML_DeviceViewModel = ALDARIO.ParameterModel.ViewModel.IXML_DeviceViewModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.Utilities;
using ALDARIO.ParameterModel.ViewModel.Device;
using ALDARIO.Combivis.Base.ParameterList.Model;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    /// <summary>
    /// Base class to convert a parameter list into another.
    /// </summary>
    public abstract class ParameterListConverterBase
    {
        public abstract ParameterListConversionMode Mode { get; }
       
        public ParameterListConverterBase(ParameterListConversionSettings settings)
        {
            // Mode is read through the subclass override, which in each converter returns a fixed
            // constant. Settings made for another conversion are therefore rejected with
            // ArgumentException before anything is stored.
            if (settings.Mode != Mode)
            {
                throw new ArgumentException(string.Format("Mode {0}, is not permitted for {1}!", settings.Mode, GetType()));
            }

            Settings = settings;            
        }

        public ParameterListConversionSettings Settings { get; set; }

        public abstract IEnumerable<IParameterListEntry> GetNewParameterlistEntries();

        public event EventHandler<ValueEventArgs<ParameterListEntryConversionResultMessage>> LogEntryAdded;

        /// <summary>
        /// Grows with every AddLogEntry call and is not cleared in this class, so enumerating the
        /// entries a second time on the same converter appends a second round of messages.
        /// </summary>
        private List<ParameterListEntryConversionResultMessage> _log = new List<ParameterListEntryConversionResultMessage>();

        protected void AddLogEntry(ParameterListEntryConversionAction performedAction, string additionalMessage, IParameterListEntry oldEntry, IParameterListEntry newEntry, PELTELOR.ElreVia.Core.Messages.Severity severity)
        {
            // Old and new entries are stored by display name, not by reference; a null entry
            // becomes the placeholder text from getListParameterDisplayName.
            var messageEntry = new ParameterListEntryConversionResultMessage(performedAction, additionalMessage, getListParameterDisplayName(oldEntry), getListParameterDisplayName(newEntry), severity);
            _log.Add(messageEntry);

            if (LogEntryAdded != null)
            {
                LogEntryAdded(this, new ValueEventArgs<ParameterListEntryConversionResultMessage>(messageEntry));
            }
        }

        public List<ParameterListEntryConversionResultMessage> Log
        {
            get { return _log; }
        }
         
        protected string getListParameterDisplayName(IParameterListEntry entry)
        {
            if (entry == null)
            {
                return "- - -";
            }
            else
            {
                // Parameter entries show the full display name of their list parameter; any other
                // entry, such as a special line, shows only its Type name.
                if (entry is IDefaultParameterListEntry)
                {
                    return ((IDefaultParameterListEntry)entry).ListParameter.GetFullDisplayName(true, true);
                }
                return entry.Type.ToString();
            }
        }

        // *************************************
        // HELPER METHODS
        // *************************************
        protected int getSetPointerAddressForDevice(ushort deviceRef)
        {
            // The -1 is the fallback for an unknown reference. Only a positive cfg id is looked
            // up, so a device reference that does not resolve yields -1 as its set-pointer
            // address.
            var cfgId = ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceRef, -1);
            if (cfgId > 0)
            {
                return ParameterModelUtilities.GetDeviceInfo(cfgId).SetPointerAddress;
            }

            return -1;
        }

        protected IDefaultParameterListEntry createSetPointerParameterForDevice(ushort deviceRef, int setPtrValue)
        {
            var cfgId = ObjectAndDeviceTreeHelper.GetCfgIdForDeviceReference(deviceRef, -1);
            IXML_DeviceViewModel xDev = ParameterModelUtilities.GetDeviceInfo(cfgId);
            // Uses the device's SetPointerAddress to fetch its set-pointer parameter and wraps it
            // as a list entry; setPtrValue becomes its offline value, and the converters then set
            // mode and set code themselves.
            var setPointerParameter = ParameterListUtilities.CreateParameterEntry(xDev.GetParameter(xDev.SetPointerAddress), deviceRef, "");

            setPointerParameter.OfflineValue = setPtrValue;

            return setPointerParameter;
        }

        protected string getTypeString(IKEBDeviceParameter para)
        {
            // VAR types get a prefix, chosen by whether the parameter is set programmable,
            // followed by a space. Other types yield only the type name, so a set-programmable VAR
            // reads as the resource text plus " VAR".
            return "" + 
                (para.XML_Parameter.CANopenType == CANopenType.VAR ? 
                    ((para.XML_Parameter.IsSetProgrammable ? ParameterListConversionResources.rsSetprogrammableVAR_base : ParameterListConversionResources.rsSimpleVAR_base) + " ") : 
                    string.Empty) + para.XML_Parameter.CANopenType;
        }
    }
}
