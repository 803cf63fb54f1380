// Written for this build: 005's own class, the reader of the trend section of a module declaration (TrendDeclSpec names it) (not shipped), with the members its code calls.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>
    /// Turns a checked tre.Trend section into a <see cref="TrendExtensionDecl"/>: its TrendRecording sections (target: the
    /// name) with Task, CycleTime, LimitType, LimitMaximum, RecordCondition and Visu (VisuPlaceholder, VisuTemplate, Target),
    /// its TrendVariable sections (target: the id) with Variable, TrendRecording, Description, Color, GraphType, LineWidth,
    /// LineStyle and Warning : MAX | MIN (Limit, Color). What is not written takes its default: no task, a cycle of 0 ms,
    /// no limit, always recording, no visualization; black, a line of width 1, solid; warnings red.
    /// </summary>
    public class TrendExtensionDeclCreator : IExtensionDeclCreator
    {
        public static readonly string EXTENSION_DECL_ID = TrendGeneratorExtension.PREFIX + "TrendDecl";

        static readonly int DEFAULT_COLOR = unchecked((int)0xFF000000);
        static readonly int DEFAULT_WARNING_COLOR = unchecked((int)0xFFFF0000);

        public string Id
        {
            get { return EXTENSION_DECL_ID; }
        }

        /// <summary>Null when the module has no trend section.</summary>
        public IExtensionDecl Read(IMDecl mdclFull)
        {
            ISec trendSec = DH.GetSec(TrendGeneratorExtension.PREFIX + ".Trend", mdclFull.Sections);
            if (trendSec == null)
                return null;

            var recordings = new List<ITrendRecording>();
            foreach (ISec sec in DH.GetSecs("TrendRecording", trendSec.Entries))
            {
                IDef cycle = DH.GetDef(sec, "CycleTime");
                IInstanceAccess condition = DH.GetDefValue<IInstanceAccess>(DH.GetDef(sec, "RecordCondition"));
                ISec visuSec = DH.GetSec("Visu", sec.Entries);
                ITrendRecordingVisu visu = visuSec == null ? null : new TrendRecordingVisu(
                    DH.GetDefValue<string>(DH.GetDef(visuSec, "VisuPlaceholder")),
                    DH.GetDefValue<string>(DH.GetDef(visuSec, "VisuTemplate")),
                    DH.GetDefValue<string>(DH.GetDef(visuSec, "Target")));
                recordings.Add(new TrendRecording(sec.SecSyn.Target,
                    DH.GetDefValue<string>(DH.GetDef(sec, "Task")) ?? string.Empty,
                    cycle == null ? TimeSpan.Zero : DH.GetDefValue<TimeSpan>(cycle),
                    CreateFileLimit(sec),
                    condition == null ? null : condition.ToString(),
                    visu));
            }

            var variables = new List<ITrendVariable>();
            foreach (ISec sec in DH.GetSecs("TrendVariable", trendSec.Entries))
            {
                var warnings = new Dictionary<EWarningType, ITrendVariableWarning>();
                foreach (ISec warningSec in DH.GetSecs("Warning", sec.Entries))
                {
                    EWarningType type = GH.StrEqCI(warningSec.SecSyn.Target, "MAX") ? EWarningType.Maximum : EWarningType.Minimum;
                    warnings[type] = new TrendVariableWarning(DH.GetDefValue<string>(DH.GetDef(warningSec, "Limit")), Color(warningSec, DEFAULT_WARNING_COLOR));
                }
                IDef graphType = DH.GetDef(sec, "GraphType");
                IDef lineStyle = DH.GetDef(sec, "LineStyle");
                int nLineWidth;
                if (!int.TryParse(DH.GetDefValue<string>(DH.GetDef(sec, "LineWidth")), out nLineWidth))
                    nLineWidth = 1;
                IInstanceAccess variable = DH.GetDefValue<IInstanceAccess>(DH.GetDef(sec, "Variable"));
                variables.Add(new TrendVariable(variable == null ? null : variable.ToString(),
                    DH.GetDefValue<string>(DH.GetDef(sec, "TrendRecording")),
                    sec.SecSyn.Target,
                    DH.GetDefValue<ITextRef>(DH.GetDef(sec, "Description")),
                    Color(sec, DEFAULT_COLOR),
                    graphType == null ? EGraphType.eElmNone : DH.GetDefValue<EGraphType>(graphType),
                    nLineWidth,
                    lineStyle == null ? EPenStyle.eElmNull : DH.GetDefValue<EPenStyle>(lineStyle),
                    warnings));
            }
            return new TrendExtensionDecl(recordings, variables);
        }

        /// <summary>The color of the section's Color definition; the default when it has none (or it is no color).</summary>
        static int Color(ISec sec, int nDefault)
        {
            int nColor;
            IDef color = DH.GetDef(sec, "Color");
            return color != null && GH.TryParseColor(DH.GetDefValue<string>(color), out nColor) ? nColor : nDefault;
        }

        /// <summary>The limit of the LimitType (none when not written) with the LimitMaximum (records or bytes).</summary>
        static IFileLimit CreateFileLimit(ISec sec)
        {
            IDef limitType = DH.GetDef(sec, "LimitType");
            ulong ulMaximum;
            ulong.TryParse(DH.GetDefValue<string>(DH.GetDef(sec, "LimitMaximum")), out ulMaximum);
            switch (limitType == null ? FileLimit.NoLimit : DH.GetDefValue<FileLimit>(limitType))
            {
                case FileLimit.CountRecords:
                    ICountRecordsLimit records = APEnvironment.CreateCountRecordsLimit();
                    records.MaxRecords = ulMaximum;
                    return records;
                case FileLimit.MaximumStorage:
                    IStorageSizeLimit size = APEnvironment.CreateStorageSizeLimit();
                    size.MaxSize = ulMaximum;
                    size.SizeUnit = StorageSizeUnit.Byte;
                    return size;
                default:
                    return APEnvironment.CreateNoLimit();
            }
        }
    }
}
