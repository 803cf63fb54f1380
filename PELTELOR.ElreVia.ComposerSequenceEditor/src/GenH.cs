// Written for this build: part of 004's own code that was not shipped (general helpers around module instances).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    internal static class GenH
    {
        /// <summary>The GVL the composer declares the toplevel instances in when the module names none.</summary>
        public const string DEFAULT_GVL = "AC_Globals";

        public static bool StrEqCI(string st1, string st2)
        {
            return string.Equals(st1, st2, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>Joins two strings with the separator between them (for a fold over names).</summary>
        public static Fun2<string, string, string> Intersperse(string stSeparator)
        {
            return (a, b) => a + stSeparator + b;
        }

        /// <summary>The instances in the slots of the instance (owned by it, not the ones its slots refer to).</summary>
        public static IEnumerable<IModuleInstance> Submodules(IModuleInstanceObject mio)
        {
            return mio.Slots.SelectMany(s => s.Modules).Where(c => c.Ownership == ESlotOwnership.Parent && c.Target != null).Select(c => c.Target).ToList();
        }

        /// <summary>The toplevel instances of the project (those in no slot).</summary>
        public static IEnumerable<IModuleInstance> GetToplevelU(int nProj)
        {
            return OH.EnumAllT<IModuleInstanceObject>(nProj).Where(mio => mio.Parent == null).Cast<IModuleInstance>().ToList();
        }

        /// <summary>The toplevel instance above the instance (the instance itself when it is one).</summary>
        public static IModuleInstance GetToplevelInst(IModuleInstance mi)
        {
            while (mi.Parent != null && mi.ToplevelInfo == null)
                mi = mi.Parent;
            return mi;
        }

        /// <summary>The home (the name of the application it generates into) of the toplevel instance; its module's default home when none is set.</summary>
        public static string GetHomeLocationTL(IModuleInstanceObject mio)
        {
            if (mio.ToplevelInfo != null && !string.IsNullOrEmpty(mio.ToplevelInfo.HomeLocation))
                return mio.ToplevelInfo.HomeLocation;
            return mio.MetaData != null && mio.MetaData.ToplevelInfo != null ? mio.MetaData.ToplevelInfo.DefaultHome : null;
        }

        /// <summary>The GVL the toplevel instance of the module is declared in.</summary>
        public static string GetGVLName(IModule md, IModuleInstance toplevel)
        {
            string stGvl = md != null && md.ToplevelInfo != null ? md.ToplevelInfo.GVLName : null;
            return string.IsNullOrEmpty(stGvl) ? DEFAULT_GVL : stGvl;
        }
    }
}
