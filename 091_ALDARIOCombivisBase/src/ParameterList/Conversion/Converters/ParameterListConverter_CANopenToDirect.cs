/*
 * Turns CANopen-addressed entries into direct, set-coded ones: a CANopen sub-index from 1 to 8
 * becomes a set code with exactly one bit set. Everything that cannot be converted or needs no
 * conversion is copied unchanged. Entries come from the settings' filtered list in order, and
 * every branch yields exactly one output entry and writes one log message, so the output keeps the
 * length and order of the input. Only the copies get a new mode flag and set code.
 */
using System.Collections.Generic;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.ParameterList.Model;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public class ParameterListConverter_CANopenToDirect : ParameterListConverterBase
    {
        public ParameterListConverter_CANopenToDirect(ParameterListConversionSettings settings) : base(settings)
        {            
        }

        #region IParameterListConverter Member

        public override ParameterListConversionMode Mode
        {
            get { return ParameterListConversionMode.CANopen_to_Direct; }
        }

        /// <summary>
        /// Iterator: nothing is converted or logged until the caller enumerates the result.
        /// </summary>
        public override IEnumerable<IParameterListEntry> GetNewParameterlistEntries()
        {
            int index = -1;

            // work filtered parameterlist
            // ************************************************************************
            foreach (var sourceEntry in Settings.GetFilteredParametersIncludingSpecialLines())
            {
                index++;
                // try to cast to default paralist entry
                IDefaultParameterListEntry parameterSourceEntry = sourceEntry as IDefaultParameterListEntry;

                // Entries that are not parameter entries, such as special lines, keep their place
                // in the output and are logged with no target name.
                if (parameterSourceEntry == null)
                {
                    // special list paralist entries are simply inserted at its position.
                    AddLogEntry(ParameterListEntryConversionAction.Copied, string.Empty, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                    yield return sourceEntry.CopyEntry();
                }
                else
                {
                    // default ParameterList entry
                    if (parameterSourceEntry.ListParameter.UseCANopenMode)
                    {
                        // Plain VAR parameters are always candidates. Other CANopen types are
                        // converted only when ConvertARRAYandSTRUCT is set in the settings;
                        // otherwise they fall through to the unchanged copy further down.
                        if ((parameterSourceEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR) || (Settings.ConvertARRAYandSTRUCT))
                        {
                            // check subIndex 0
                            if (parameterSourceEntry.SubIndex == 0)
                            {
                                // write parameter with only setcode 1, if not programmable set then do not add parameter
                                if (parameterSourceEntry.ListParameter.XML_Parameter.CANopenType != CANopenType.VAR || parameterSourceEntry.ListParameter.XML_Parameter.IsSetProgrammable)
                                {
                                    // Sub-index 0 of a non-VAR or set-programmable parameter has
                                    // no matching set. The entry is copied and logged as an error,
                                    // and continue skips the conversion below. Only a
                                    // non-set-programmable VAR at sub-index 0 goes on.
                                    AddLogEntry(ParameterListEntryConversionAction.Copied, string.Format(ParameterListConversionResources.rsSubIndex_x_OfPara_y_CannotBeConvertedToSet, parameterSourceEntry.SubIndex, getTypeString(parameterSourceEntry.ListParameter)), parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                                    yield return parameterSourceEntry.CopyEntry();
                                    continue;
                                }
                            }
                            // conversion "forbidden" with Subindex greater Setcount
                            if (parameterSourceEntry.SubIndex > 8)
                            {
                                // There are only eight set bits, so sub-indices 9 and up cannot be
                                // mapped. They are copied unchanged with an error message.
                                AddLogEntry(ParameterListEntryConversionAction.Copied, string.Format(ParameterListConversionResources.rsSubIndex_x_OfPara_y_CannotBeConvertedToSet, parameterSourceEntry.SubIndex, getTypeString(parameterSourceEntry.ListParameter)), parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                                yield return parameterSourceEntry.CopyEntry();
                            }
                            else
                            {
                                // convert SubIndex 0 -> Set 1, Subindex 1 -> Set 1, Subindex2 -> Set 2 ... Subindex8 -> Set 128
                                byte newSetcode = (byte)(1 << (parameterSourceEntry.SubIndex - 1));

                                // OffBoardData Exceptional Handling SetCode always 1
                                // ***************************************************
                                if ((parameterSourceEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR) && (!parameterSourceEntry.ListParameter.XML_Parameter.IsSetProgrammable) && 
                                    (parameterSourceEntry.SubIndex == 0))
                                {
                                    // A sub-index of 0 reaches this point only for a
                                    // non-set-programmable VAR. Such a parameter is placed in set
                                    // 1 whatever the shift above produced.
                                    newSetcode = 1;
                                }

                                // The copy switches to direct addressing with the computed set
                                // code. This code does not touch its sub-index value.
                                IDefaultParameterListEntry directPara = (IDefaultParameterListEntry)parameterSourceEntry.CopyEntry();
                                directPara.UseCANopenMode = false;
                                directPara.SetCode = newSetcode;

                                // The message reports the set number as SubIndex - 1, so sub-index
                                // 3 is logged as set 2 and bit value 4.
                                AddLogEntry(ParameterListEntryConversionAction.Converted, string.Format(ParameterListConversionResources.rsConvertedSubIndex_x_ToSet_y_, parameterSourceEntry.SubIndex, parameterSourceEntry.SubIndex - 1), sourceEntry, directPara, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                                yield return directPara;
                            }
                        }
                        else
                        {
                            // do not convert ARRAY of UINT, ARRAYof INT, ARRAy of USINT, ARRAY of SINT
                            AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                            yield return parameterSourceEntry.CopyEntry();
                        }
                    }
                    else if (parameterSourceEntry.SetCode == 512) // indirect
                    {
                        // indirect parameter cannot be converted
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableIndirectSet, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                        // The indirect, active-set and invalid-set cases below are all copied
                        // unchanged. Only their log text and severity differ.
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 256) // active set
                    {
                        // active set cannot be converted, because it changes list handling of parameter in IML.
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableActiveSet, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 0) // invalid set
                    {
                        // invalid set cannot be converted
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableInvalidSet, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else
                    {
                        // parameter is direct
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, sourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                        yield return parameterSourceEntry.CopyEntry();
                    }                    
                }
            }

            
        }
        #endregion
    }
}
