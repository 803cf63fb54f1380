// Written for this build: the text list plug-in's helpers that 274 calls (not shipped with 274).
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TextList
{
    internal static class Utilities
    {
        /// <summary>The text lists of the project (every object that is a text list itself, the global one included).</summary>
        internal static IEnumerable<IMetaObjectStub> GetAllTextListStubs(int nProjectHandle)
        {
            return GetStubs(nProjectHandle).Where(mos => typeof(TextListObject).IsAssignableFrom(mos.ObjectType));
        }

        /// <summary>The objects of the project that hold several text lists.</summary>
        internal static IEnumerable<IMetaObjectStub> GetAllTextListObjectContainerStubs(int nProjectHandle)
        {
            return GetStubs(nProjectHandle).Where(mos => typeof(ITextListObjectContainer).IsAssignableFrom(mos.ObjectType));
        }

        /// <summary>The project's global text list; null when it has none.</summary>
        internal static IMetaObjectStub GetGlobalTextList(int nProjectHandle)
        {
            return GetStubs(nProjectHandle).FirstOrDefault(mos => typeof(IGlobalTextListObject).IsAssignableFrom(mos.ObjectType));
        }

        static IEnumerable<IMetaObjectStub> GetStubs(int nProjectHandle)
        {
            return APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle).Select(g => APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, g)).ToList();
        }

        /// <summary>The object's name with its parents' names in front, separated by dots; empty for no object (Guid.Empty).</summary>
        internal static string GetDottedQualifiedPath(int nProjectHandle, Guid objectGuid)
        {
            return objectGuid == Guid.Empty ? string.Empty : APEnvironment.ObjectMgr.GetFullName(nProjectHandle, objectGuid);
        }

        /// <summary>
        /// Whether the project (0: the primary project) keeps no objects in a POU pool, so that no global text list
        /// can be in it: true when there is no such project.
        /// </summary>
        internal static bool GetNoPoolObjectsProjectSpecific(int nProjectHandle, bool bDefault)
        {
            var projects = APEnvironment.Engine.Projects;
            var project = nProjectHandle == 0 ? projects.PrimaryProject : projects.GetProjectByHandle(nProjectHandle);
            return project == null ? true : bDefault;
        }

        /// <summary>Gives the text list a column for each language it has none for yet.</summary>
        internal static void AddNewLanguages(TextListObject textList, List<string> languages)
        {
            foreach (string stLanguage in languages)
            {
                if (!string.IsNullOrEmpty(stLanguage))
                    textList.AddLanguage(stLanguage);
            }
        }

        /// <summary>
        /// Sets the row's text of each language of the import file (the columns from <paramref name="nStartColumn"/> on,
        /// in the order of <paramref name="includedLanguages"/>) that the text list has.
        /// </summary>
        internal static void AddLanguageTexts(TextListRow row, string[] values, List<string> includedLanguages, string[] textListLanguages, int nStartColumn)
        {
            for (int i = 0; i < includedLanguages.Count && nStartColumn + i < values.Length; i++)
            {
                if (textListLanguages.Contains(includedLanguages[i]))
                    row.SetText(includedLanguages[i], values[nStartColumn + i]);
            }
        }

        /// <summary>
        /// Copies the texts that <paramref name="source"/> has (and, with <paramref name="bMergeDefault"/>, its default
        /// text) into <paramref name="target"/>; <paramref name="source"/> is marked changed when a text of the two rows
        /// differed (also one that only the target has).
        /// </summary>
        internal static void MergeTextListRows(TextListRow source, TextListRow target, bool bMergeDefault)
        {
            bool bChanged = false;
            if (bMergeDefault && source.Default != target.Default)
            {
                target.Default = source.Default;
                bChanged = true;
            }
            foreach (string stLanguage in source.Languages.Union(target.Languages).ToList())
            {
                string stText = source.GetText(stLanguage);
                if (stText != target.GetText(stLanguage))
                {
                    bChanged = true;
                    if (stText.Length > 0)
                        target.SetText(stLanguage, stText);
                }
            }
            source.Changed = bChanged;
        }
    }
}
