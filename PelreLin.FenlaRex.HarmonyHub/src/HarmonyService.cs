// Missing vendor code of part 019 (PelreLin.FenlaRex.HarmonyHub), written for this build and compiled into 019:
// the IL helpers of the patch hub. The signature is this build's own hash (FNV-1a over the opcodes and operands);
// the vendor's hash was not shipped, so signatures computed by the vendor do not match it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using HarmonyLib;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyHub
{
    [TypeGuid("{0D8A5C27-3B9E-4F61-A4C2-7E15B9D0F3A8}")]
    [SystemInterface("PelreLin.FenlaRex.HarmonyHub.Itf.IHarmonyService")]
    public class HarmonyService : IHarmonyService
    {
        const uint FNV_OFFSET = 2166136261;
        const uint FNV_PRIME = 16777619;
        const BindingFlags ALL_DECLARED = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The class in the loaded assembly of that name (with or without its extension), or null. When no
        /// assembly of that name is loaded, the class of that full name in any loaded assembly: in this build
        /// the host's plug-in assemblies (e.g. OnlineExpressionInterpreter.plugin) are the host stand-in or a
        /// part under its own assembly name.
        /// </summary>
        public Type GetTargetClass(string assemblyName, string classFullName)
        {
            string name = assemblyName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) ? assemblyName.Substring(0, assemblyName.Length - 4) : assemblyName;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            Assembly assembly = assemblies.FirstOrDefault(a => string.Equals(a.GetName().Name, name, StringComparison.OrdinalIgnoreCase));
            if (assembly != null)
                return assembly.GetType(classFullName);
            return assemblies.Where(a => !a.IsDynamic).Select(a => a.GetType(classFullName)).FirstOrDefault(type => type != null);
        }

        public MethodInfo GetTargetMethod(Type targetClass, string methodName)
        {
            return targetClass?.GetMethods(ALL_DECLARED).FirstOrDefault(method => method.Name == methodName);
        }

        public MethodInfo GetTargetMethod(Type targetClass, int token)
        {
            return targetClass?.GetMethods(ALL_DECLARED).FirstOrDefault(method => method.MetadataToken == token);
        }

        /// <summary>The hash of the instructions from <paramref name="start"/> to <paramref name="end"/>, both included.</summary>
        public uint GenerateCodesSignature(IList<CodeInstruction> codes, int start, int end)
        {
            uint hash = FNV_OFFSET;
            for (int i = start; i <= end; i++)
            {
                string text = codes[i].opcode.Value + " " + OperandText(codes[i].operand);
                foreach (char c in text)
                    hash = (hash ^ c) * FNV_PRIME;
            }
            return hash;
        }

        /// <summary>The start index of every run of <see cref="InstructionsInfo.Length"/> instructions with that hash.</summary>
        public IList<int> FindSignatureIndexByHash(IList<CodeInstruction> codes, InstructionsInfo targetInst)
        {
            var indexes = new List<int>();
            for (int i = 0; i + targetInst.Length <= codes.Count; i++)
            {
                if (GenerateCodesSignature(codes, i, i + targetInst.Length - 1) == targetInst.Hash)
                    indexes.Add(i);
            }
            return indexes;
        }

        /// <summary>Members by their declaring type and name, so the text does not depend on the loaded build; labels and locals by kind only.</summary>
        static string OperandText(object operand)
        {
            switch (operand)
            {
                case null:
                    return string.Empty;
                case MemberInfo member:
                    return member.DeclaringType?.FullName + "::" + member.Name;
                case System.Reflection.Emit.Label _:
                    return "label";
                case System.Reflection.Emit.LocalBuilder local:
                    return "local" + local.LocalIndex;
                default:
                    return operand.ToString();
            }
        }
    }
}
