/*
 * Holds static helpers shared by the alarm extension. ACH caches composer services, and assigning
 * Helpers fills every other cached field, so it must be set before MH, CH, CI, SF, TF or PCU are
 * read, which otherwise return null. ACH also walks module-instance trees to find top levels. DH
 * searches declaration entries by case-insensitive name and extracts typed values. It returns null
 * or a default when an entry is absent, and the alarm reader depends on that.
 */
#region Using directives

using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Scheduling;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.Meta;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.ApplicationComposer;

#endregion

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator {
    public static class ACH {
        public static IComposerHelper Helpers {
            get { return s_Helper; }
            set {
                s_Helper = value;
                // The explicit casts to the newer interfaces throw if the composer's objects do
                // not implement them.
                s_MH  = (IModuleHelpers3)s_Helper.ModuleHelpers;
                s_CH  = s_Helper.CompileHelpers;
                s_CI  = (ICompileInfo3)s_CH.GetCompileInfo();
                s_SpecFactory = (IDefSpecFactory3)s_Helper.DefSpecFactory;
                s_TypeFactory = (IDefTypeFactory3)s_Helper.DefTypeFactory;
                // PCU comes from APEnvironment, not from the assigned helper.
                s_PCU = (IPreCompileUtilities4)APEnvironment.LanguageModelUtilities.PreCompileUtils;
            }
        }

        public static readonly Guid GUID_LANGUAGEMODELUTILS = new Guid("{1C9DCA7D-434A-4a1f-8DDC-0180B852AAE9}");

        public static IPreCompileUtilities4 PCU
        {
            get { return s_PCU; }
        }

        public static IModuleHelpers3 MH {
            get { return s_MH;  } 
        }

        public static ICompileHelpers CH
        {
            get { return s_CH; }
        }

        public static ICompileInfo3 CI {
            get { return s_CI; }
        }

        public static IDefSpecFactory3 SF {
            get { return s_SpecFactory; }
        }

        public static IDefTypeFactory3 TF {
            get { return s_TypeFactory; }
        }


        /// <summary>
        /// Climbs parents until it reaches an instance with ToplevelInfo, or the root. If none is
        /// marked, the root is returned; if mi itself is marked, mi is returned.
        /// </summary>
        public static IModuleInstance GetTLInstance(IModuleInstance mi) {
            IModuleInstance instTL = mi;

            while (instTL.Parent != null) {
                if (instTL.ToplevelInfo != null) { break; }
                instTL = instTL.Parent;
            }

            return instTL;
        }

        /// <returns>all toplevels and decouples (ie toplevels the extension may look into</returns>
        public static IEnumerable<IModuleInstance> ToplevelAndDecouples(IEnumerable<IModuleInstance> toplevel)
        {
            // A breadth-first walk over a list that grows while it is indexed. Results are
            // produced lazily, one per enumeration step.
            List<IModuleInstance> mis = new List<IModuleInstance>(toplevel);
            for (int i = 0; i < mis.Count; ++i)
            {
                // Only instances with ToplevelInfo are yielded, but unmarked ones are still
                // searched for further decoupled connections.
                if (mis[i].ToplevelInfo != null)
                    yield return mis[i];

                foreach (ISlotInstance s in mis[i].Slots)
                    foreach (IModuleConnection m in s.Modules)
                        if (m.Ownership == ESlotOwnership.Decouple || m.Ownership == ESlotOwnership.NotPresent)
                            mis.Add(m.Target);
            }
        }

        #region private

        private static IComposerHelper s_Helper;

        private static IModuleHelpers3 s_MH;
        private static ICompileHelpers s_CH;
        private static ICompileInfo3 s_CI;
        private static IDefSpecFactory3 s_SpecFactory;
        private static IDefTypeFactory3 s_TypeFactory;
        private static IPreCompileUtilities4 s_PCU;
        #endregion
    }

    public static class DH {
        /// <summary>
        /// Returns the text of the first literal token in the value, or null when the value has no
        /// literal.
        /// </summary>
        public static String GetLitValString(IDefSyn syn) {
            foreach (IMToken token in syn.ValTokens) {
                if (token is IMTokenLit) return (token as IMTokenLit).LitValue;
            }
            return null;
        }

        /// <summary>
        /// Returns null when the instance object cannot be resolved, has no metadata, or its
        /// declaration under the alarm id is not an IAlarmExtensionDecl.
        /// </summary>
        public static IAlarmExtensionDecl GetALGDecl(int nProj, IModuleInstance mi) {
            IModuleInstanceObject mio = GH.Resolve<IModuleInstanceObject>(nProj, mi.InstanceGuid);
            if (mio == null || mio.MetaData == null) { return null; }

            return mio.MetaData.GetExtensionDecl(AlarmExtensionDeclCreator.EXTENSION_ID) as IAlarmExtensionDecl;
        }

        /// <summary>
        /// Lazily yields every matching section, in entry order.
        /// </summary>
        public static IEnumerable<ISec> GetSecs(String stName, IEnumerable<IEntry> ents) {
            foreach (IEntry ent in ents) {
                ISec sec = ent as ISec;
                if (sec != null && GH.StrEqIC(stName, sec.SecSyn.Name))  { yield return sec; }
            }
        }

        /// <summary>
        /// Returns the first matching section among the entries and ignores any later duplicates.
        /// </summary>
        public static ISec GetSec(String stName, IEnumerable<IEntry> ents) {
            foreach (IEntry ent in ents) {
                ISec sec = ent as ISec;
                if (sec != null && GH.StrEqIC(stName, sec.SecSyn.Name))  { return sec; }
            }
            return null;
        }

        /// <summary>
        /// Unlike the entry overload, this returns a section only when exactly one matches; two
        /// matches give null.
        /// </summary>
        public static ISec GetSec(String stName, IMDecl mdcl) {
            ISec sec  = null;
            foreach (ISec cand in mdcl.Sections) {
                if (GH.StrEqIC(stName, cand.SecSyn.Name)) {
                    if (sec == null) {
                        sec  = cand;
                    } else {
                        return null;
                    }
                }
            }
            return sec;
        }

        /// <summary>
        /// A missing definition gives default(T): null for reference types, false for bool, 0 for
        /// numbers.
        /// </summary>
        public static T GetDefValue<T>(String stName, IEnumerable<IEntry> ents) {
            IDef def = GetDef(stName, ents);
            if (def == null) { 
                return default(T);
            }
            return GetDefValue<T>(def);
        }

        /// <summary>
        /// defaultValue applies only when the definition is absent; a present definition with a
        /// value of another type still yields default(T).
        /// </summary>
        public static T GetDefValue<T>(String stName, IEnumerable<IEntry> entries, T defaultValue) {
            IDef def = GetDef(stName,entries);
            if (def == null)
            {
                return defaultValue;
            }
            return GetDefValue<T>(def);
        }

        public static IDef GetDef(String stName, IEnumerable<IEntry> ents) {
            foreach (IEntry ent in ents) {
                IDef def = ent as IDef;
                if (def != null && GH.StrEqIC(stName, def.DefSyn.Name)) { return def; }
            }
            return null;
        }

        public static T GetDefValue<T>(IDef def) {
            // A value is returned only when T accepts its runtime type. For example, a string
            // value read as bool gives false.
            if (def != null && typeof(T).IsAssignableFrom(def.Value.GetType())) { return (T)def.Value; }
            return default(T);
        }
    }
}
