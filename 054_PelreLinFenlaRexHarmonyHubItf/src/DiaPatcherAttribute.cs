/*
 * Tags a patcher class with one GUID; a malformed string makes construction throw.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using HarmonyLib;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DiaPatcherAttribute : Attribute, IDiaHarmonyPatchAttr
    {
        private readonly Guid _id;

        public DiaPatcherAttribute(string id) => _id = new Guid(id);
        public Guid Id => _id;
    }
}
