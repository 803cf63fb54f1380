/*
 * Turns direct, set-coded parameter entries into CANopen-addressed ones by expanding the set-code
 * bit mask into one entry per set, addressed by sub-index. Entries from the settings' filtered
 * list are handled in order. Special lines, entries already in CANopen mode, and set codes 512,
 * 256 and 0 are copied unchanged with a log message. A converted entry yields one output per set
 * bit, each logged separately, so the output can be longer than the input.
 */
using System.Collections.Generic;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using ALDARIO.Combivis.Base.ParameterList.Model;

namespace ALDARIO.Combivis.Base.ParameterList.Conversion.Converters
{
    public class ParameterListConverter_DirectToCANopen : ParameterListConverterBase
    {
        public ParameterListConverter_DirectToCANopen(ParameterListConversionSettings settings) : base(settings)
        {            
        }

        public override ParameterListConversionMode Mode
        {
            get { return ParameterListConversionMode.Direct_to_CANopen; }
        }

        /// <summary>
        /// Iterator: conversion and logging happen only as the caller enumerates the result.
        /// </summary>
        public override IEnumerable<IParameterListEntry> GetNewParameterlistEntries()
        {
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
                    yield return sourceEntry.CopyEntry();
                }
                else
                {
                    // default ParameterList entry
                    if (parameterSourceEntry.UseCANopenMode)
                    {
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNoConversionRequired, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 512)
                    {
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableIndirectSet, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 256)
                    {
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableActiveSet, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Warning);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.SetCode == 0)
                    {
                        AddLogEntry(ParameterListEntryConversionAction.Copied, ParameterListConversionResources.rsNotConvertableInvalidSet, parameterSourceEntry, null, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                        yield return parameterSourceEntry.CopyEntry();
                    }
                    else if (parameterSourceEntry.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR && !parameterSourceEntry.ListParameter.XML_Parameter.IsSetProgrammable && parameterSourceEntry.SetCode == 1)
                    {
                        // Offboard data && not set programmable && parameter active in set 1
                        IDefaultParameterListEntry directPara = (IDefaultParameterListEntry)parameterSourceEntry.CopyEntry();
                        directPara.UseCANopenMode = true;
                        directPara.SubIndex = 0;
                        AddLogEntry(ParameterListEntryConversionAction.Converted, string.Format(ParameterListConversionResources.rsConvertedSet_x_ToSubIndex_y_, 0, 0), parameterSourceEntry, directPara, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                        yield return directPara;
                    }
                    else
                    {
                        // write parameter for Set1 at SubIndex1, Set2 at SubIndex2 ... Set8 at SubIndex8
                        for (byte subIndex = 1; subIndex <= 8; subIndex++)
                        {
                            if ((parameterSourceEntry.SetCode >> subIndex - 1 & 0x01) == 0x01)
                            {
                                // Each set bit gets its own copy, with CANopen mode on and the
                                // sub-index of that set.
                                IDefaultParameterListEntry directPara = (IDefaultParameterListEntry)parameterSourceEntry.CopyEntry();
                                directPara.UseCANopenMode = true;
                                directPara.SubIndex = subIndex;                                
                                // The set number is logged as subIndex - 1, so sub-index 3 is
                                // reported as set 2.
                                AddLogEntry(ParameterListEntryConversionAction.Converted, string.Format(ParameterListConversionResources.rsConvertedSet_x_ToSubIndex_y_, subIndex - 1, subIndex), sourceEntry, directPara, PELTELOR.ElreVia.Core.Messages.Severity.Information);
                                yield return directPara;
                            }
                        }
                    }
                }
            }
        }
    }
}
