/*
 * Marks a class as a Harmony patch whose target is given through the HarmonyPatch base
 * constructors, but which takes effect only when a patch helper, created through the component
 * manager, reports its GUID as enabled. Each constructor passes its target details to the base,
 * then calls Initialize, which records the Id and either exposes the base's patch info or leaves
 * the public info field null.
 */
using PELTELOR.ElreVia.Core.Components;
using HarmonyLib;
using System;

namespace PelreLin.FenlaRex.HarmonyHub.Itf
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class DiaAutoHarmonyPatchAttribute : HarmonyPatch, IDiaHarmonyPatchAttr
    {
        private const string HARMONY_PATHER_HELPER_GUID = "C3760795-2C93-4ACA-AE85-FC8B6948CDB7";
        /// <summary>
        /// Field initializers run before the base constructor, so the helper exists by the time
        /// Initialize runs; with no component manager it stays null, which disables the patch.
        /// </summary>
        private readonly IHarmonyPatchHelper _harmonyPatchHelper =
            ComponentManager.Singleton?.TryCreateInstance<IHarmonyPatchHelper>(new Guid(HARMONY_PATHER_HELPER_GUID));

        /// <summary>
        /// Hides the base field; it is null whenever the patch is disabled.
        /// </summary>
        public HarmonyMethod info;

        public DiaAutoHarmonyPatchAttribute(string guid)
        {
            Initialize(guid);
        }

        public DiaAutoHarmonyPatchAttribute(string guid, Type[] argumentTypes) : base(argumentTypes)
        {
            Initialize(guid);
        }

        public DiaAutoHarmonyPatchAttribute(string guid, Type declaringType, string methodName) :
            base(declaringType, methodName)
        {
            Initialize(guid);
        }

        public DiaAutoHarmonyPatchAttribute(string guid, Type[] argumentTypes, ArgumentType[] argumentVariations) :
            base(argumentTypes, argumentVariations)
        {
            Initialize(guid);
        }

        public DiaAutoHarmonyPatchAttribute(string guid, string typeName, string methodName) : 
            base(typeName, methodName)
        {
            Initialize(guid);
        }

        public DiaAutoHarmonyPatchAttribute(string guid, string typeName, string methodName, MethodType methodType) :
            base(typeName, methodName, methodType)
        {
            Initialize(guid);
        }

        public DiaAutoHarmonyPatchAttribute(string guid, string typeName, string methodName, MethodType methodType, params Type[] argumentTypes) :
            base(typeName, methodName, methodType)
        {
            Initialize(guid);
            // When enabled, info is the base's own HarmonyMethod, so these argument types land on
            // it; when disabled they are dropped.
            if (info != null)
                info.argumentTypes = argumentTypes;
        }

        public Guid Id { get; private set; }

        private void Initialize(string id)
        {
            Id = new Guid(id);
            if (_harmonyPatchHelper == null || !_harmonyPatchHelper.IsEnabled(id))
            { 
                info = null;
                return;
            }

            info = base.info;
        }
    }
}
