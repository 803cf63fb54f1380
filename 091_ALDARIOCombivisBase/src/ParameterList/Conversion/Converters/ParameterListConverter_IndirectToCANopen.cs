/*
 * Turns indirect parameter entries with set code 512 into CANopen-addressed ones, using the set
 * pointer written earlier in the list to pick the sub-index. Set-pointer entries are consumed:
 * their value is remembered per device, and they are not passed on. Each later indirect entry of
 * that device becomes a CANopen entry at sub-index pointer + 1, so the result depends on list
 * order. Other entries are copied unchanged with a log message. A set-pointer value above 7 stops
 * the whole conversion.
 */
using System.Collections.Generic;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.ParameterList.Model;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public class ParameterListConverter_IndirectToCANopen : ParameterListConverterBase
    {
        public ParameterListConverter_IndirectToCANopen(ParameterListConversionSettings settings) : base(settings)
        {            
        }

        #region IParameterListConverter Member

        public override ParameterListConversionMode Mode
        {
            get { return ParameterListConversionMode.Indirect_to_CANopen; }
        }

        public override IEnumerable<IParameterListEntry> GetNewParameterlistEntries()
        {
            //current active set as setpointer value per device ref.
            var currentSetPointers = new Dictionary<ushort, int>();
            foreach (var device in Settings.DeviceFilter.Keys)
            {
                // Each device starts at set pointer 0, so indirect entries that come before any
                // set pointer go to sub-index 1.
                currentSetPointers.Add(device, 0);
            }

            // determine Setpointer value before conversion
            // ***********************************************************************
            var setPointerAdresses = new Dictionary<ushort, int>();
            foreach (var device in Settings.DeviceFilter.Keys)
            {
                // Addresses are looked up once per device, so each entry needs only a dictionary
                // read.
                setPointerAdresses.Add(device, getSetPointerAddressForDevice(device));
            }

            // work filtered parameterlist
            // ************************************************************************
            foreach (var sourceEntry in Settings.GetFilteredParametersIncludingSpecialLines())
            {
                // copy Setpointer Parameter, set CANopenModes off, no parameter entry
                IDefaultParameterListEntry parameterSourceEntry = sourceEntry as IDefaultParameterListEntry;
                // An entry counts as a set pointer when it is a parameter entry, its access mode
                // is not 0x20000, and its parameter address equals its device's set-pointer
                // address. The null test comes first, so special lines never reach the dictionary
                // lookup.
                if (parameterSourceEntry != null && (int)parameterSourceEntry.AccessMode != 0x20000 &&
                    parameterSourceEntry.ListParameter.XML_Parameter.Address == setPointerAdresses[(ushort)sourceEntry.DeviceReference])
                {                   
                   
                    // validate Set Pointer
                    if (parameterSourceEntry.OfflineValue > 7)
                    {
                        // Values above 7 name no set. The break ends the enumeration, so nothing
                        // after this entry is yielded and the fatal message is the last log entry.
                        AddLogEntry(ParameterListEntryConversionAction.Unconvertable, string.Format(ParameterListConversionResources.rsSetPointerValueInvalid_x_, parameterSourceEntry.OfflineValue), sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.FatalError);
                        break;
                    }

                    // cache value
                    currentSetPointers[(ushort)sourceEntry.DeviceReference] = parameterSourceEntry.OfflineValue;

                    // skip Setpointer                     
                    AddLogEntry(ParameterListEntryConversionAction.Skipped, string.Format(ParameterListConversionResources.rsSetPointerValue_x_, parameterSourceEntry.OfflineValue), sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    // The set pointer itself produces no output entry.
                    continue;
                }

                // try to cast to default paralist entry
                if (parameterSourceEntry == null)
                {
                    // special list paralist entries are simply inserted at its position.
                    AddLogEntry(ParameterListEntryConversionAction.Copied, string.Empty, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    yield return sourceEntry.CopyEntry();
                }
                else if (parameterSourceEntry.UseCANopenMode)
                {
                    // parameter already uses CANopen access
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    yield return parameterSourceEntry.CopyEntry();
                }
                else if (parameterSourceEntry.SetCode == 256) // active set
                {
                    // active set cannot be converted
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableActiveSet, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                    yield return parameterSourceEntry.CopyEntry();
                }
                else if (parameterSourceEntry.SetCode == 0) // invalid set
                {
                    // invalid set cannot be converted
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableInvalidSet, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                    yield return parameterSourceEntry.CopyEntry();
                }
                else if (parameterSourceEntry.SetCode == 512)
                {
                    // convert indirect para to CANopen Access on subindex from currentSetPointer
                    var indirectPara = (IDefaultParameterListEntry)parameterSourceEntry.CopyEntry();
                
                    indirectPara.UseCANopenMode = true;
                    // Sub-index k holds set k - 1, so set pointer 2 gives sub-index 3.
                    indirectPara.SubIndex = (byte)(currentSetPointers[(ushort)parameterSourceEntry.DeviceReference] + 1);

                    // prevent SubIndex 0 on set programmable parameter
                    if ((parameterSourceEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR) && (!parameterSourceEntry.ListParameter.XML_Parameter.IsSetProgrammable))                    
                    {
                        // A non-set-programmable VAR always lands on sub-index 0, whatever the set
                        // pointer says.
                        indirectPara.SubIndex = 0;
                    }

                    AddLogEntry(ParameterListEntryConversionAction.Converted, string.Empty, sourceEntry, indirectPara, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    yield return indirectPara;
                }
                else
                {
                    // parameter is direct -> unconvertable
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableDirectSet, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                    // This mode converts only indirect entries, so direct set codes are copied
                    // with a warning.
                    yield return parameterSourceEntry.CopyEntry();
                }
            }            
        }

        #endregion
    }
}
