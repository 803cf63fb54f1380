/*
 * Converts a filtered parameter list so that CANopen-addressed entries are read through a
 * per-device set pointer with SetCode 512 instead of by subindex. GetNewParameterlistEntries walks
 * the settings' filtered entries once. It remembers the last set-pointer value emitted for each
 * device and inserts a set-pointer entry whenever a converted entry needs a different value.
 * Entries it cannot or need not convert are copied with a logged severity, and each filtered
 * device finally gets a closing set-pointer entry with value 0.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;
using ALDARIO.Combivis.Base.ParameterList.Entries;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public class ParameterListConverter_CANopenToIndirect : ParameterListConverterBase
    {
        /// <summary>
        /// This is the mode that ParameterListConversionHelper.CreateParameterListConverter maps to
        /// this converter.
        /// </summary>
        public override ParameterListConversionMode Mode => ParameterListConversionMode.CANopen_to_Indirect;

        public ParameterListConverter_CANopenToIndirect(ParameterListConversionSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// This is an iterator, so nothing runs and nothing is logged until the result is
        /// enumerated. Enumerating it again repeats the conversion and its log entries from
        /// scratch.
        /// </summary>
        public override IEnumerable<IParameterListEntry> GetNewParameterlistEntries()
        {
            // Holds the last set-pointer value emitted for each device, where -1 means none yet.
            // Because computed values start at 0, the first entry that needs a pointer always
            // emits one. Keys cover every device in the filter, including those mapped to false.
            Dictionary<ushort, int> currentSetPointers = new Dictionary<ushort, int>();
            foreach (ushort deviceRef in base.Settings.DeviceFilter.Keys)
            {
                currentSetPointers.Add(deviceRef, -1);
            }
            Dictionary<ushort, int> setPointerAddresses = new Dictionary<ushort, int>();
            foreach (ushort deviceRef in base.Settings.DeviceFilter.Keys)
            {
                setPointerAddresses.Add(deviceRef, getSetPointerAddressForDevice(deviceRef));
            }
            foreach (IParameterListEntry sourceEntry in base.Settings.GetFilteredParametersIncludingSpecialLines())
            {
                IDefaultParameterListEntry entry = sourceEntry as IDefaultParameterListEntry;
                if (entry == null)
                {
                    AddLogEntry(ParameterListEntryConversionAction.Copied, string.Empty, sourceEntry, null, Severity.Information);
                    yield return ParameterListUtilities.CopyEntry(sourceEntry);
                }
                else if (entry.UseCANopenMode)
                {
                    // Non-VAR parameters stay in CANopen mode and are copied unless the settings
                    // ask for them to be converted.
                    if (entry.ListParameter.XML_Parameter.CANopenType != CANopenType.VAR && !base.Settings.ConvertARRAYandSTRUCT)
                    {
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, sourceEntry, null, Severity.Information);
                        yield return ParameterListUtilities.CopyEntry(entry);
                    }
                    else if ((entry.ListParameter.XML_Parameter.CANopenType != CANopenType.VAR || entry.ListParameter.XML_Parameter.IsSetProgrammable) && entry.SubIndex == 0)
                    {
                        AddLogEntry(ParameterListEntryConversionAction.Copied, string.Format(ParameterListConversionResources.rsSubIndex_x_OfPara_y_CannotBeConvertedToSet, 0, getTypeString(entry.ListParameter)), sourceEntry, null, Severity.Error);
                        yield return ParameterListUtilities.CopyEntry(entry);
                    }
                    else if (entry.SubIndex > 8)
                    {
                        AddLogEntry(ParameterListEntryConversionAction.Copied, string.Format(ParameterListConversionResources.rsSubIndex_x_OfPara_y_CannotBeConvertedToSet, entry.SubIndex, getTypeString(entry.ListParameter)), sourceEntry, null, Severity.Error);
                        yield return ParameterListUtilities.CopyEntry(entry);
                    }
                    else
                    {
                        // Only non-VAR and set-programmable VAR entries get a set pointer; a plain
                        // VAR is switched to SetCode 512 without one, whatever its subindex.
                        if (entry.ListParameter.XML_Parameter.CANopenType != CANopenType.VAR || entry.ListParameter.XML_Parameter.IsSetProgrammable)
                        {
                            // Subindex n maps to set pointer n-1, so subindex 3 gives 2. The
                            // checks above leave only subindices 1 to 8 here, which keeps the
                            // value in 0 to 7.
                            int setPointerValue = entry.SubIndex - 1;
                            if (setPointerValue < 0 && entry.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR && !entry.ListParameter.XML_Parameter.IsSetProgrammable)
                            {
                                setPointerValue = 0;
                            }
                            // A pointer entry is emitted only when the device's value changes, so
                            // consecutive entries on one set share a single pointer write. For
                            // example, subindices 2, 2, 3 yield pointer 1, entry, entry, pointer
                            // 2, entry.
                            if (currentSetPointers[(ushort)sourceEntry.DeviceReference] != setPointerValue)
                            {
                                IDefaultParameterListEntry newSetPointer = createSetPointerParameterForDevice((ushort)sourceEntry.DeviceReference, setPointerValue);
                                newSetPointer.UseCANopenMode = false;
                                newSetPointer.AccessMode = ParameterAccessModes.Write;
                                newSetPointer.SetCode = 512;
                                AddLogEntry(ParameterListEntryConversionAction.Inserted, string.Format(ParameterListConversionResources.rsSetPointerValue_x_MatchingSubIndex_y_, setPointerValue, entry.SubIndex), null, newSetPointer, Severity.Information);
                                currentSetPointers[(ushort)sourceEntry.DeviceReference] = setPointerValue;
                                // The pointer is yielded ahead of the entry it serves, so it
                                // precedes that entry in the output list.
                                yield return newSetPointer;
                            }
                        }
                        IDefaultParameterListEntry indirectEntry = (IDefaultParameterListEntry)ParameterListUtilities.CopyEntry(entry);
                        indirectEntry.UseCANopenMode = false;
                        indirectEntry.SetCode = 512;
                        AddLogEntry(ParameterListEntryConversionAction.Converted, string.Empty, sourceEntry, indirectEntry, Severity.Information);
                        yield return indirectEntry;
                    }
                }
                else if (entry.SetCode == 512)
                {
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, sourceEntry, null, Severity.Information);
                    yield return ParameterListUtilities.CopyEntry(entry);
                }
                else if (entry.SetCode == 256)
                {
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableActiveSet, sourceEntry, null, Severity.Warning);
                    yield return ParameterListUtilities.CopyEntry(entry);
                }
                else if (entry.SetCode == 0)
                {
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableInvalidSet, sourceEntry, null, Severity.Error);
                    yield return ParameterListUtilities.CopyEntry(entry);
                }
                else
                {
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableDirectSet, sourceEntry, null, Severity.Warning);
                    yield return ParameterListUtilities.CopyEntry(entry);
                }
            }
            // After all entries, each device in the filter gets a final entry setting its pointer
            // to 0. This happens even for a device with no converted entries or one mapped to
            // false.
            foreach (ushort deviceRef in currentSetPointers.Keys)
            {
                IDefaultParameterListEntry visSetPointer = createSetPointerParameterForDevice(deviceRef, 0);
                visSetPointer.UseCANopenMode = false;
                visSetPointer.SetCode = 512;
                AddLogEntry(ParameterListEntryConversionAction.Inserted, string.Format(ParameterListConversionResources.rsSetPointerValue_x_, 0), null, visSetPointer, Severity.Information);
                yield return visSetPointer;
            }
        }
    }
}
