// Written for this build: 005's own generator (its factory makes it): the trend configuration of each application from the trend recordings and variables of the providers (not shipped), with the members its code calls.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>
    /// Checks the trend recordings and variables of the providers; then for each application that gets any, builds its trend
    /// configuration with a <see cref="TrendCreator"/> (folder AC_Trend, the trend recording manager, a trend recording
    /// per recording, the variables in their recordings' packets, the trend visualizations); the cleanup removes it again.
    /// </summary>
    public class TrendGenerator : IGenerator
    {
        public bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData)
        {
            bool bOk = true;
            foreach (ITrendRecordingProvider provider in TrendGeneratorExtension.TrendRecordingsProviders)
                bOk &= provider.CheckTrendRecordingsAndVariables(args, toplevel);
            return bOk;
        }

        public bool Do(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup)
        {
            var cleanups = new CleanupList();
            cleanup = cleanups;
            VisuGeneratorExtender.ClearVisus();

            var recordings = new List<ITrendRecording>();
            var variables = new List<ITrendVariable>();
            foreach (ITrendRecordingProvider provider in TrendGeneratorExtension.TrendRecordingsProviders)
            {
                ICollection<ITrendRecording> providedRecordings;
                ICollection<ITrendVariable> providedVariables;
                provider.GetTrendRecordingsAndTrendVariables(args, toplevel, out providedRecordings, out providedVariables);
                recordings.AddRange(providedRecordings);
                variables.AddRange(providedVariables);
            }

            // one trend configuration per application (the first toplevel instance generating into it stands for them)
            var toplevelOfApp = new Dictionary<Guid, Guid>();
            foreach (IModuleInstance mi in toplevel)
            {
                Guid gdApp = ACH.MH.GetToplevelHome(GH.Resolve<IModuleInstanceObject>(args.ProjectHandle, mi.InstanceGuid));
                if (!toplevelOfApp.ContainsKey(gdApp))
                    toplevelOfApp.Add(gdApp, mi.InstanceGuid);
            }
            foreach (KeyValuePair<Guid, Guid> app in toplevelOfApp)
            {
                List<ITrendRecording> appRecordings = recordings.Where(r => r.AppGuid == app.Key).ToList();
                if (appRecordings.Count == 0)
                    continue;
                var creator = new TrendCreator(args, app.Value, app.Key);
                foreach (ITrendRecording recording in appRecordings)
                    creator.TrendRecordings[new TrendRecordingProperty(recording.ModuleInstanceGuid, recording.Name)] = recording;
                foreach (ITrendVariable variable in variables.Where(v => v.AppGuid == app.Key))
                    creator.TrendVariables.Add(variable);
                string stError;
                bool bDone = creator.BuildTrendConfiguration(out stError) && creator.AddTrendVariables(out stError) && creator.CreateVisus(out stError);
                cleanups.Add(creator.TrendCleanup);
                if (!bDone)
                {
                    args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, app.Value, -1L, 0), stError);
                    return false;
                }
            }
            return true;
        }
    }
}
