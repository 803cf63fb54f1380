/*
 * Turns direct, set-coded parameter entries into indirect ones with set code 512, which depend on
 * a device's set pointer to select the set. For each set bit of an entry, it emits a copy marked
 * 512. That copy is preceded by a set-pointer entry whenever the value last emitted for that
 * device differs from the needed set. A per-device dictionary remembers the last emitted value, so
 * consecutive entries for the same set share one set-pointer line. After the whole list, every
 * device key in DeviceFilter gets a closing entry that sets the pointer back to 0.
 */
using System.Collections.Generic;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.ParameterModel;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.ParameterList.Model;
using ALDARIO.Combivis.Utilities.XmlDefinitions;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public class ParameterListConverter_DirectToIndirect : ParameterListConverterBase
    {
        public ParameterListConverter_DirectToIndirect(ParameterListConversionSettings settings) : base(settings)
        {            
        }

        #region IParameterListConverter Member

        public override ParameterListConversionMode Mode
        {
            get { return ParameterListConversionMode.Direct_to_Indirect; }
        }

        public override IEnumerable<IParameterListEntry> GetNewParameterlistEntries()
        {
            //current active set as setpointer value per device ref.
            var currentSetPointers = new Dictionary<ushort, int>();
            foreach (var device in Settings.DeviceFilter.Keys)
            {
                currentSetPointers.Add(device, -1);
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
                // try to cast to default paralist entry
                IDefaultParameterListEntry parameterSourceEntry = sourceEntry as IDefaultParameterListEntry;

                if (parameterSourceEntry == null)
                {
                    // special list paralist entries are simply inserted at its position.
                    AddLogEntry(ParameterListEntryConversionAction.Copied, string.Empty, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    // Special lines keep their position and do not affect the cached set pointers.
                    yield return sourceEntry.CopyEntry();
                }
                else
                {
                    // default ParameterList entry
                    if (parameterSourceEntry.UseCANopenMode)
                    {
                        // parameter already uses CANopen access
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableCANopenAdressed, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 512)
                    {
                        // parameter is already indirect
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 256)
                    {
                        // active set cannot be converted
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableActiveSet, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 0)
                    {
                        // invalid set cannot be converted
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableInvalidSet, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else
                    {
                        // only direct parameter move on
                        // write for every set a seperate parameter
                        for (byte set = 0; set < 8; set++)
                        {
                            // Set s sits in bit s of SetCode. With SetCode 6 (binary 110) and a
                            // cached pointer of -1, the output is: a set-pointer 1 line, a copy, a
                            // set-pointer 2 line, and another copy.
                            if ((parameterSourceEntry.SetCode >> set & 0x01) == 0x01)
                            {                              
                                // Every set gets its own copy, which is marked indirect by set
                                // code 512.
                                var clone = (IDefaultParameterListEntry)parameterSourceEntry.CopyEntry();
                                clone.SetCode = 512;

                                // compare with internal state
                                if (currentSetPointers[(ushort)sourceEntry.DeviceReference] != set)
                                {
                                    // set caching variable
                                    var newSetPointerParameter = createSetPointerParameterForDevice((ushort)sourceEntry.DeviceReference, set);
                                    // The inserted set-pointer entry uses direct addressing with
                                    // set code 512 and gets access mode 0x1000. The closing
                                    // entries at the end do not set this access mode.
                                    newSetPointerParameter.AccessMode = (ParameterAccessModes)0x1000;
                                    newSetPointerParameter.UseCANopenMode = false;
                                    newSetPointerParameter.SetCode = 512;
                                    // Updating the cache here lets a following entry for the same
                                    // device and set skip its set-pointer line.
                                    currentSetPointers[(ushort)sourceEntry.DeviceReference] = set;

                                    AddLogEntry(ParameterListEntryConversionAction.Inserted, string.Format(ParameterListConversionResources.rsSetPointerValue_x_, set), null, newSetPointerParameter, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                                    // The set-pointer line is yielded before the clone, so in the
                                    // output it always precedes the indirect entries it applies
                                    // to.
                                    yield return newSetPointerParameter;
                                }


                                AddLogEntry(ParameterListEntryConversionAction.Converted, string.Empty, sourceEntry, clone, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                                yield return clone;
                            }
                        }
                    }
                }
            }

            // always return to setPointer 0
            foreach (var device in currentSetPointers.Keys)
            {
                // Runs after the list is exhausted, once per device key, including devices for
                // which no set-pointer line was ever inserted.
                var setPointerPara = createSetPointerParameterForDevice(device, 0);
                setPointerPara.UseCANopenMode = false;
                setPointerPara.SetCode = 512;
                AddLogEntry(ParameterListEntryConversionAction.Inserted, string.Format(ParameterListConversionResources.rsSetPointerValue_x_, 0), null, setPointerPara, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                yield return setPointerPara;
            }
        }
        #endregion
    }
}
