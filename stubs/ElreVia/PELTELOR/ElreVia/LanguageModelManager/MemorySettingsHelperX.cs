// Stand-in of the host (IDE core) type MemorySettingsHelperX: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LanguageModelManager
{
    /// <summary>The memory areas of a compiled application, as the target settings of its device lay them out.</summary>
    internal static class MemorySettingsHelperX
    {
        /// <summary>
        /// Adds the areas "memory-layout\areas\area_1", "area_2", ... of the target settings to the compiled application:
        /// each as large as the data plus its allocation-plus-in-percent, at least its minimal-area-size and at most its
        /// maximal-area-size (when given).
        /// </summary>
        internal static void AddMemoryAreasFromTargetSettings(StandIn.LanguageModelManager languageModel, Guid applicationGuid, long lDataSize, ITargetSettings targetSettings, DataSegmentFlags flags)
        {
            StandIn.CompiledApplication application = languageModel.GetApplication(applicationGuid);
            ITargetSection areas = targetSettings?.Sections["memory-layout"]?.SubSections["areas"];
            if (application == null || areas == null)
                return;
            for (int nArea = 1; ; nArea++)
            {
                ITargetSection area = areas.SubSections["area_" + nArea.ToString(CultureInfo.InvariantCulture)];
                if (area == null)
                    return;
                long lSize = lDataSize + lDataSize * Value(area, "allocation-plus-in-percent") / 100;
                lSize = Math.Max(lSize, Value(area, "minimal-area-size"));
                long lMaximum = Value(area, "maximal-area-size");
                if (lMaximum > 0)
                    lSize = Math.Min(lSize, lMaximum);
                application.AddArea(nArea, lSize, flags, 0);
            }
        }

        /// <summary>The setting's value as a number; 0 when it is not set.</summary>
        static long Value(ITargetSection section, string stName)
        {
            object value = section.Settings[stName]?.Value;
            return value == null || value as string == string.Empty ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }
    }
}
