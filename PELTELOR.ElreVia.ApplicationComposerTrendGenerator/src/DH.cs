// Written for this build: 005's own helper DH, reading the declarations (not shipped), with the members its code calls.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    /// <summary>Reading sections and definitions of module declarations (names compared ignoring case).</summary>
    public static class DH
    {
        /// <summary>The first section of the name among the entries; null when none.</summary>
        public static ISec GetSec(string stName, IEnumerable<IEntry> entries)
        {
            foreach (IEntry entry in entries)
            {
                var sec = entry as ISec;
                if (sec != null && GH.StrEqCI(sec.SecSyn.Name, stName))
                    return sec;
            }
            return null;
        }

        /// <summary>The sections of the name among the entries, in order.</summary>
        public static IEnumerable<ISec> GetSecs(string stName, IEnumerable<IEntry> entries)
        {
            var secs = new List<ISec>();
            foreach (IEntry entry in entries)
            {
                var sec = entry as ISec;
                if (sec != null && GH.StrEqCI(sec.SecSyn.Name, stName))
                    secs.Add(sec);
            }
            return secs;
        }

        /// <summary>The first definition of the name among the entries; null when none.</summary>
        public static IDef GetDef(string stName, IEnumerable<IEntry> entries)
        {
            foreach (IEntry entry in entries)
            {
                var def = entry as IDef;
                if (def != null && GH.StrEqCI(def.DefSyn.Name, stName))
                    return def;
            }
            return null;
        }

        /// <summary>The first definition of the name in the section; null when none.</summary>
        public static IDef GetDef(ISec sec, string stName)
        {
            return GetDef(stName, sec.Entries);
        }

        /// <summary>The definition's value as its type read it; default (null) when there is no definition or its value is of another type.</summary>
        public static T GetDefValue<T>(IDef def)
        {
            if (def != null && def.Value is T)
                return (T)def.Value;
            return default(T);
        }

        /// <summary>The trend declaration of the instance's module; null when it declares no trends (or the instance is not found).</summary>
        public static ITrendExtensionDecl GetTrendDecl(int nProj, IModuleInstance mi)
        {
            IModuleInstanceObject mio = GH.Resolve<IModuleInstanceObject>(nProj, mi.InstanceGuid);
            if (mio == null || mio.MetaData == null)
                return null;
            return mio.MetaData.GetExtensionDecl(TrendExtensionDeclCreator.EXTENSION_DECL_ID) as ITrendExtensionDecl;
        }
    }
}
