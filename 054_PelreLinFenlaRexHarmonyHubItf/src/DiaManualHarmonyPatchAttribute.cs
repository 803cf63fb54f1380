/*
 * Tags a patch class with a GUID but no Harmony target; a class may carry several.
 */
using PELTELOR.ElreVia.Core.Components;
using HarmonyLib;
using System;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class DiaManualHarmonyPatchAttribute : Attribute, IDiaHarmonyPatchAttr
    {
        private readonly Guid _id;

        public DiaManualHarmonyPatchAttribute(string id) => _id = new Guid(id);
        public Guid Id => _id;
    }
}
