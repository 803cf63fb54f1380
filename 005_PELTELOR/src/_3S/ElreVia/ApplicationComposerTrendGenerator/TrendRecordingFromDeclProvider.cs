/*
 * Validates and collects the trend data declared on module instance trees. Both public methods
 * walk each top-level instance and every module reached through child-owned slot connections,
 * reading the ITrendExtensionDecl obtained for each visited instance.
 * CheckTrendRecordingsAndVariables logs an error for each variable whose named recording is not
 * declared on its instance or an ancestor, and for each recording visu whose embedding target path
 * does not resolve. GetTrendRecordingsAndTrendVariables returns per-instance copies of the
 * declared recordings and variables, tagged with application and instance Guids, and logs nothing.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class TrendRecordingFromDeclProvider : ITrendRecordingProvider
    {
        /// <summary>
        /// The &amp;= operator does not short-circuit, so every top-level instance is checked and
        /// all errors are logged in one call; an empty sequence returns true.
        /// </summary>
        public bool CheckTrendRecordingsAndVariables(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel)
        {
            bool success = true;
            foreach (IModuleInstance mi in toplevel)
                success &= CheckTrendRecordingsAndVariablesOfInstance(args, mi, toplevel);
            return success;
        }

        /// <summary>
        /// The work list is used FIFO: the head is removed and its child-owned targets are
        /// appended, which gives breadth-first order. An error logged for any visited instance
        /// makes the result false.
        /// </summary>
        private bool CheckTrendRecordingsAndVariablesOfInstance(IGeneratorArgs args, IModuleInstance mi, IEnumerable<IModuleInstance> toplevel)
        {
            bool success = true;
            IList<IModuleInstance> trav = new List<IModuleInstance>(Fun.Tuple(mi));
            while (trav.Count > 0)
            {
                IModuleInstance mihr = trav[0];
                trav.RemoveAt(0);

                ITrendExtensionDecl trendDecl = DH.GetTrendDecl(args.ProjectHandle, mihr);
                if (trendDecl != null)
                {
                    foreach (ITrendVariable tv in trendDecl.TrendVariables)
                    {
                        // Guid.Empty means that neither this instance nor any ancestor declares a
                        // recording with that name.
                        if (Guid.Empty == FindTrendRecording(tv.TrendRecording, mihr, args.ProjectHandle))
                        {
                            args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, mihr.InstanceGuid, -1L, 0), string.Format(Properties.Resources.Err_UnableToFindParent, tv.TrendRecording, tv.TrendId, mihr.InstanceName));
                            success = false;
                        }
                    }
                    foreach (ITrendRecording tr in trendDecl.TrendRecordings)
                    {
                        // for each trend recording check if its TrendRecordingVisu target visu exists if it is set
                        if (null != tr.TrendRecordingVisu && !string.IsNullOrWhiteSpace(tr.TrendRecordingVisu.EmbeddingTarget))
                        {
                            // The target is a '/'-separated path followed relative to mihr, with
                            // toplevel also passed in; a null result is reported as a missing visu
                            // target.
                            DPath visuTargetPath = new DPath(tr.TrendRecordingVisu.EmbeddingTarget, '/');
                            IModuleInstance visuTarget = GH.FollowRelativePath(toplevel, mihr, visuTargetPath);
                            if (null == visuTarget)
                            {
                                args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, mihr.InstanceGuid, -1L, 0), string.Format(Properties.Resources.Err_UnableToFindVisuTarget, mihr.InstanceName, tr.TrendRecordingVisu.EmbeddingTarget, tr.Name));
                                success = false;
                            }
                        }
                    }
                }

                foreach (ISlotInstance slotHr in mihr.Slots)
                {
                    foreach (IModuleConnection module in slotHr.Modules)
                    {
                        // Only Child ownership is followed; the walk does not descend into other
                        // connections.
                        if (module.Ownership == ESlotOwnership.Child)
                            trav.Add(module.Target);
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// Fresh output lists are created on each call, and each top-level tree's results are
        /// appended in turn, so entries stay grouped by tree.
        /// </summary>
        public void GetTrendRecordingsAndTrendVariables(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, out ICollection<ITrendRecording> trendRecordings, out ICollection<ITrendVariable> trendVariables)
        {
            trendRecordings = new List<ITrendRecording>();
            trendVariables = new List<ITrendVariable>();
            foreach (IModuleInstance mi in toplevel)
            {
                IModuleInstanceObject miObj = GH.Resolve<IModuleInstanceObject>(args.ProjectHandle, mi.InstanceGuid);
                // This Guid tags every recording and variable collected from the whole tree below
                // mi.
                Guid gdApp = ACH.MH.GetToplevelHome(miObj);

                ICollection<ITrendVariable> collectedTrendVariables;
                ICollection<ITrendRecording> collectedTrendRecordings;
                CollectTrendRecordingsAndVariables(args, gdApp, mi, out collectedTrendRecordings, out collectedTrendVariables);

                trendRecordings.AddRange(collectedTrendRecordings);
                trendVariables.AddRange(collectedTrendVariables);
            }
        }

        /// <summary>
        /// Uses the same breadth-first walk over child-owned connections as the check, so both
        /// visit the same instances.
        /// </summary>
        private void CollectTrendRecordingsAndVariables(IGeneratorArgs args, Guid gdApp, IModuleInstance mi, out ICollection<ITrendRecording> trendRecordings, out ICollection<ITrendVariable> trendVariables)
        {
            trendRecordings = new List<ITrendRecording>();
            trendVariables = new List<ITrendVariable>();

            IList<IModuleInstance> trav = new List<IModuleInstance>(Fun.Tuple(mi));
            while (trav.Count > 0)
            {
                IModuleInstance mihr = trav[0];
                trav.RemoveAt(0);

                ITrendExtensionDecl trendDecl = DH.GetTrendDecl(args.ProjectHandle, mihr);
                if (trendDecl != null)
                {
                    foreach (ITrendRecording tr0 in trendDecl.TrendRecordings)
                    {
                        // Per-instance values are written to the Clone() result; tr0 is only read,
                        // as the source of the unqualified RecordCondition.
                        ITrendRecording tr = (ITrendRecording)((ICloneable)tr0).Clone();
                        tr.AppGuid = gdApp;
                        tr.ModuleInstanceGuid = mihr.InstanceGuid;
                        tr.RecordCondition = GH.AddInstancePath(tr0.RecordCondition, mihr);
                        trendRecordings.Add(tr);
                    }
                    foreach (ITrendVariable tv0 in trendDecl.TrendVariables)
                    {
                        ITrendVariable tv = (ITrendVariable)((ICloneable)tv0).Clone();
                        // Holds the Guid of the nearest instance, starting at mihr, that declares
                        // the named recording, or Guid.Empty if none does; nothing is logged for
                        // that case here.
                        tv.TrendRecordingModuleInstance = FindTrendRecording(tv0.TrendRecording, mihr, args.ProjectHandle);
                        tv.AppGuid = gdApp;
                        tv.TrendVariableAccess = GH.AddInstancePath(tv0.TrendVariableAccess, mihr);
                        trendVariables.Add(tv);
                    }
                }

                foreach (ISlotInstance slotHr in mihr.Slots)
                {
                    foreach (IModuleConnection module in slotHr.Modules)
                    {
                        if (module.Ownership == ESlotOwnership.Child)
                            trav.Add(module.Target);
                    }
                }
            }
        }

        /// <summary>
        /// Checks mi first and then each Parent up to the root, and returns the first instance with
        /// a recording whose Name matches per GH.StrEqCI. Example: if the child and its grandparent
        /// both declare a recording of that name, the child's InstanceGuid is returned; if only the
        /// grandparent does, the grandparent's is returned.
        /// </summary>
        private Guid FindTrendRecording(string stTrendRecording, IModuleInstance mi, int nProj)
        {
            for (IModuleInstance cur = mi; cur != null; cur = cur.Parent)
            {
                ITrendExtensionDecl trendDecl = DH.GetTrendDecl(nProj, cur);
                if (trendDecl != null && trendDecl.TrendRecordings.Count > 0)
                {
                    foreach (ITrendRecording tr in trendDecl.TrendRecordings)
                    {
                        if (GH.StrEqCI(stTrendRecording, tr.Name))
                            return cur.InstanceGuid;
                    }
                }
            }
            return Guid.Empty;
        }
    }
}
