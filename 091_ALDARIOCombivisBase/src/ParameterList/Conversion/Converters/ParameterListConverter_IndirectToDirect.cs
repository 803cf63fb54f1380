/*
 * Turns indirect parameter entries with set code 512 into direct ones, giving each the set-code
 * bit of the set pointer that precedes it in the list. Set-pointer entries are consumed and
 * remembered per device rather than copied. Each later indirect entry of that device takes its set
 * from the remembered value, so list order decides the result. Other entries are copied unchanged
 * with a log message. A set-pointer value above 7 ends the conversion.
 */
using System.Collections.Generic;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.ParameterList.Model;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public class ParameterListConverter_IndirectToDirect : ParameterListConverterBase
    {
        public ParameterListConverter_IndirectToDirect(ParameterListConversionSettings settings) : base(settings)
        {            
        }

        #region IParameterListConverter Member

        public override ParameterListConversionMode Mode
        {
            get { return ParameterListConversionMode.Indirect_to_Direct; }
        }

        public override IEnumerable<IParameterListEntry> GetNewParameterlistEntries()
        {
            //current active set as setpointer value per device ref.
            var currentSetPointers = new Dictionary<ushort, int>();
            foreach (var device in Settings.DeviceFilter.Keys)
            {
                // Each device starts at set pointer 0, so indirect entries that come before any
                // set pointer become set code 1.
                currentSetPointers.Add(device, 0);
            }

            // Setpointer-Ausgangswerte für PZD- und Einstellungsumschaltung ermitteln
            // ***********************************************************************
            var setPointerAdresses = new Dictionary<ushort, int>();
            foreach (var device in Settings.DeviceFilter.Keys)
            {
                setPointerAdresses.Add(device, getSetPointerAddressForDevice(device));
            }

            // work filtered parameterlist
            // ************************************************************************
           
            foreach (var sourceEntry in Settings.GetFilteredParametersIncludingSpecialLines())
            {
                // copy Setpointer Parameter, set CANopenModes off, no parameter entry
                IDefaultParameterListEntry parameterSourceEntry = sourceEntry as IDefaultParameterListEntry;
                // Set pointers are recognised by their entry Type being SetPointer, an access mode
                // other than 0x20000, and a parameter address equal to the device's set-pointer
                // address.
                if (sourceEntry.Type == SpecialListParameterType.SetPointer && (int)parameterSourceEntry.AccessMode != 0x20000 &&
                    parameterSourceEntry.ListParameter.XML_Parameter.Address == setPointerAdresses[(ushort)sourceEntry.DeviceReference])
                {
                    // validate Set Pointer
                    if (parameterSourceEntry.OfflineValue > 7)
                    {
                        // Only values 0 to 7 name a set. A larger value ends the enumeration
                        // through break, leaving the fatal message as the last log entry and no
                        // further output.
                        AddLogEntry(ParameterListEntryConversionAction.Unconvertable, string.Format(ParameterListConversionResources.rsSetPointerValueInvalid_x_, parameterSourceEntry.OfflineValue), sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.FatalError);
                        break;
                    }
                    
                    // cache value
                    currentSetPointers[(ushort)sourceEntry.DeviceReference] = parameterSourceEntry.OfflineValue;

                    // skip Setpointer                     
                    AddLogEntry(ParameterListEntryConversionAction.Skipped, string.Format(ParameterListConversionResources.rsSetPointerValue_x_, parameterSourceEntry.OfflineValue), sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    // The set pointer itself is dropped from the output.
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
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableCANopenAdressed, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                    // CANopen-addressed entries are outside this mode, so they are copied with a
                    // warning rather than converted.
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
                else if (parameterSourceEntry.SetCode == 512) // indirect
                {
                    // convert indirect para to direct
                    IDefaultParameterListEntry directPara = (IDefaultParameterListEntry)parameterSourceEntry.CopyEntry();               
                    // The shift turns the pointer into a one-bit set code: set pointer 0 gives 1,
                    // and set pointer 3 gives 1 << 3 = 8. The range check above keeps the bit
                    // between 0 and 7.
                    directPara.SetCode = 0x1 << currentSetPointers[(ushort) sourceEntry.DeviceReference];
                    
                    AddLogEntry(ParameterListEntryConversionAction.Converted, string.Empty, sourceEntry, directPara, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    yield return directPara;
                }
                else
                {
                    // parameter is direct
                    AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    yield return parameterSourceEntry.CopyEntry();
                }
            }
        }
        #endregion
    }
}
