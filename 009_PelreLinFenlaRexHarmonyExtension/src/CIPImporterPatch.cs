/*
 * Patches an external importer at runtime so that its call to a one-parameter LoadCIPEDS method
 * goes to a local parser instead. UiReadyManualPatcher calls CIPImporterPatch.DoPatching, which
 * asks a lazily built DependencyBag whether the patch is enabled, then finds the target assembly,
 * the target type and its Import(Stream, string) method, and installs a Harmony transpiler. The
 * transpiler swaps a single call instruction. The replacement LoadCIPEDS turns the reader's lines
 * into an IniFile through ReadStartOfSection, ReadSingleLine and ReadMultiline, which share a
 * StringBuilder and a multi-line flag owned by the loop.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.IniFiles;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreLin.FenlaRex.HarmonyExtension.CIPImporterPatch
{
    internal static class APEnvironment
    {
        public static void Initialize()
        {
        }

        /// <summary>
        /// The bag, and so the dependency injection in its constructor, is created only on the
        /// first read of HarmonyPatchHelper.
        /// </summary>
        static Lazy<DependencyBag> s_bag = new Lazy<DependencyBag>(() => new DependencyBag());

        public static IHarmonyPatchHelper HarmonyPatchHelper => s_bag.Value.HarmonyPatchHelperProvider.Value;
    }

    public class DependencyBag : IDependencyInjectable
    {
        public DependencyBag()
        {
            ComponentModel.Singleton.InjectDependencies(this, this.GetType());
        }

        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<IHarmonyPatchHelper> HarmonyPatchHelperProvider { get; private set; } = null;

        public void InjectionComplete()
        {
        }
    }

    [DiaManualHarmonyPatch("{81BB168F-9338-4C8D-BF8A-FC72F05F3995}")]
    public static class CIPImporterPatch
    {
        const string TARGET_CLASS_FULL_NAME = "PELTELOR.ElreVia.EdsDeviceDescriptionConverter.CIPImporter";

        const string TARGET_METHOD_NAME = "Import";

        public static void DoPatching()
        {
            // Returns without patching unless the helper reports this patch type as enabled under
            // its attribute.
            if (!APEnvironment.HarmonyPatchHelper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(CIPImporterPatch))) return;

            var __harmony = new Harmony("CIPImporterPatch");

            //Get target assembly
            var __ediAssembly = AccessTools.AllAssemblies().FirstOrDefault(control => (control.GetName().Name.Equals("EdsConverter.plugin", StringComparison.OrdinalIgnoreCase))
                                                                                                    && (control.GetName().Version.Equals(new Version(4, 1, 0, 0))));
            if (__ediAssembly == null) return;

            //Get target type
            var __targetType = AccessTools.GetTypesFromAssembly(__ediAssembly);
            if (__targetType == null) return;

            //Get target method
            var __targetMethod = AccessTools.Method(__targetType.First(classType => classType.FullName.Equals(TARGET_CLASS_FULL_NAME, StringComparison.OrdinalIgnoreCase)),
                                                                                                        TARGET_METHOD_NAME, new Type[] { typeof(Stream), typeof(string) });

            //Injection
            __harmony.Patch(__targetMethod, transpiler: new HarmonyMethod(typeof(CIPImporterPatch), nameof(Transpiler)));
        }

        /// <summary>
        /// Rewrites the first call to a method named LoadCIPEDS that takes exactly one parameter.
        /// Calls with that name but another parameter count are skipped and the scan goes on. The
        /// replacement takes one argument and returns IniFile, so the stack stays balanced. The
        /// break stops the scan after one swap, and the instructions are returned unchanged if no
        /// call matches.
        /// </summary>
        static IEnumerable<CodeInstruction> Transpiler(IEnumerable<CodeInstruction> instructions)
        {
            List<CodeInstruction> codes = new List<CodeInstruction>(instructions);

            for (int i = 0; i < codes.Count; i++)
            {
                if (codes[i].opcode == OpCodes.Call)
                {
                    var op = codes[i].operand as MethodInfo;
                    if (op != null && op.Name.Equals("LoadCIPEDS", StringComparison.Ordinal))
                    {
                        if (op.GetParameters().Length != 1) continue;

                        codes[i] = new CodeInstruction(OpCodes.Call, AccessTools.Method(typeof(CIPImporterPatch), nameof(LoadCIPEDS)));

                        break;
                    }
                }
            }

            return codes.AsEnumerable();
        }

        /// <summary>
        /// Lines are normalized and comments are cut off. A line starting with "[" opens a new
        /// section and ends any pending multi-line entry. Key lines are read only after a section
        /// exists, so lines before the first header are dropped.
        /// </summary>
        public static IniFile LoadCIPEDS(StreamReader sr)
        {
            IniFile iniFile = new IniFile();
            IniSection sectionCurrent = null;
            bool multiLine = false;
            StringBuilder multiLineStringBuilder = new StringBuilder();
            
            string stInput;
            while ((stInput = sr.ReadLine()) != null)
            {
                stInput = stInput.NormalizeEdsString();

                if (string.IsNullOrWhiteSpace(stInput))
                {
                    continue;
                }

                // Drops everything from the first character with code 36 onward, then trims what
                // is left.
                stInput = stInput.Split(new char[] { (char)36 })[0].Trim();

                if (string.IsNullOrWhiteSpace(stInput))
                {
                    continue;
                }

                if (stInput.StartsWith("["))
                {
                    multiLine = false;
                    ReadStartOfSection(stInput, iniFile, out sectionCurrent);
                }
                else if (sectionCurrent != null)
                {
                    if (!multiLine)
                    {
                        multiLine = ReadSingleLine(stInput, multiLineStringBuilder, sectionCurrent);
                    }
                    else
                    {
                        multiLine = ReadMultiline(stInput, multiLineStringBuilder, sectionCurrent);
                    }
                }
            }
            return iniFile;
        }

        /// <summary>
        /// Returns true when a line holds "=" but no ";", which tells the caller to keep collecting
        /// lines. For example "Key=Value;" gives an index of 3 for "=" and 9 for ";", so the value
        /// is Substring(4, 5), "Value". A line without "=" is ignored.
        /// </summary>
        private static bool ReadSingleLine(string stInput, StringBuilder multiLineStringBuilder, IniSection sectionCurrent)
        {
            bool multiLineNeeded = false;

            int equalIndex = stInput.IndexOf('=');

            if (equalIndex == -1)
            {
                return false;
            }

            int columnIndex = stInput.IndexOf(';');

            if (columnIndex != -1)
            {
                var theValue = stInput.Substring(equalIndex + 1, columnIndex - equalIndex - 1);
                sectionCurrent.AddSectionEntry(stInput.Substring(0, equalIndex), theValue);
            }
            else //otherwise invalid ini file format -> has an equal but no ";"
            {
                multiLineStringBuilder.Clear();
                multiLineStringBuilder.Append(stInput);
                multiLineNeeded = true;
            }

            return multiLineNeeded;
        }

        /// <summary>
        /// Lines are concatenated with no separator until one ends with ";". For example "Key=1,"
        /// followed by "2;" builds "Key=1,2;", giving key "Key" and value "1,2". The "=" is always
        /// present because only ReadSingleLine starts a multi-line entry, and it does so only for a
        /// line containing "=".
        /// </summary>
        private static bool ReadMultiline(string stInput, StringBuilder multiLineStringBuilder, IniSection sectionCurrent)
        {
            multiLineStringBuilder.Append(stInput);
            if(!stInput.EndsWith(";"))
            {
                return true;
            }
            string theLong = multiLineStringBuilder.ToString();

            int equalIndex = theLong.IndexOf('=');

            // LastIndexOf is used so that ";" characters inside the joined value stay part of it.
            int columnIndex = theLong.LastIndexOf(';');

            var theValue = theLong.Substring(equalIndex + 1, columnIndex - equalIndex - 1);
            sectionCurrent.AddSectionEntry(theLong.Substring(0, equalIndex), theValue);

            multiLineStringBuilder.Clear();

            return false;
        }

        private static void ReadStartOfSection(string stInput, IniFile iniFile, out IniSection sectionCurrent)
        {
            int lastIndex = stInput.IndexOf(']');
            // Without "]", the name is the whole rest of the line after "[".
            if (lastIndex == -1)
            {
                lastIndex = stInput.Length;
            }

            sectionCurrent = new IniSection();
            sectionCurrent.SetSectionName(stInput.Substring(1, lastIndex - 1));
            iniFile.AddSection(sectionCurrent);
        }

        /// <summary>
        /// Strips surrounding quotes and unescapes the inner text. An empty quoted string returns
        /// null, which the caller's blank check skips. If unescaping throws, the untrimmed original
        /// text is returned.
        /// </summary>
        private static string NormalizeEdsString(this string text)
        {
            string value = text.Trim();
            if (value.StartsWith("\"") && value.EndsWith("\""))
            {
                try
                {
                    value = value.Substring(1, value.Length - 2);
                    return string.IsNullOrEmpty(value) ? null : Regex.Unescape(value);
                }
                catch
                {
                    return text;
                }
            }
            else
            {
                return text;
            }
        }
    }

    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{ABB31214-4A8D-472A-A2F9-264922BC1FE3}")]
    public class UiReadyManualPatcher : DIAPatcher<UiReadyManualPatcher>
    {
        /// <summary>
        /// Passes EventId.UIReady to the base class, and DoPatching ignores targetObj.
        /// </summary>
        public UiReadyManualPatcher() : base(EventId.UIReady)
        {
        }

        protected override void DoPatching(object targetObj)
        {
            CIPImporterPatch.DoPatching();
        }
    }
}
