/*
 * Static helpers that let script driver code reach project objects through the object manager:
 * reading objects or opening them for modification by project handle and GUID, committing them,
 * and enumerating a project's objects filtered by type and predicate. Results meant for scripts
 * are wrapped as script objects and passed through script engine lists. It also resolves a
 * localized text from a text list by picking the language column that best matches the current UI
 * culture, and offers case-insensitive string and modifier matching.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;
using System.Linq;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.ScriptDriverApplicationComposer
{
    internal static partial class SDH
    {
        /// <summary>
        /// Returns the project's single generator configuration; with none, or with more than one,
        /// the result is null.
        /// </summary>
        public static IGeneratorConfiguration GeneratorData(int nProj)
        {
            IList<IGeneratorConfiguration> data = GetAllObjectsOfType<IGeneratorConfiguration>(nProj).ToList();
            return data.Count == 1 ? data[0] : null;
        }

        /// <summary>
        /// gets an object to read
        /// </summary>
        public static T GetObjToRead<T>(int nProj, Guid gdObj)
        {
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gdObj);
            object o = mo.Object;
            // Casts with (T), so asking for a type the object doesn't implement throws
            // InvalidCastException.
            return (T)o;
        }

        /// <summary>
        /// gets an object to read
        /// </summary>
        public static T GetObjToRead<T>(IScriptObject scrObj)
        {
            return GetObjToRead<T>(scrObj.handle, scrObj.guid);
        }
        /// <summary>
        /// gets an object to modify
        /// </summary>
        public static T GetObjToWrite<T>(int nProj, Guid gdObj)
        {
            // Changes are saved only after a commit, for example by wrapping the returned object
            // in a CommitWrapper when T is an IObject, which commits its meta object on Dispose.
            IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToModify(nProj, gdObj);
            return (T) mo.Object;
        }

        public static void Commit(IMetaObject obj)
        {
            // Writes the meta object back with commit set and no progress monitor;
            // CommitWrapper.Dispose calls this.
            APEnvironment.ObjectMgr.SetObject(obj, commit: true, progressMonitor: null);
        }

        /// <summary>
        /// gets an object to modify
        /// </summary>
        public static T GetObjToWrite<T>(IScriptObject scrObj)
        {
            return GetObjToWrite<T>(scrObj.handle, scrObj.guid);
        }

        public static IMetaObjectStub GetStub(int nProj, Guid gd)
        {
            return APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
        }

        public static IEnumerable<T> GetAllObjectsOfType<T>(int nProj)
        {
            // Checks the type on the stub first, so only matching objects are loaded; the sequence
            // is lazy and queries the object manager while it is enumerated.
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProj))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
				if (typeof(T).IsAssignableFrom(stub.ObjectType))
                {
                    yield return GetObjToRead<T>(nProj, gd);
                }
            }
        }

        public static IEnumerable<T> GetAllObjectsOfType<T>(int nProj, Predicate<T> pred)
        {
            foreach (Guid gd in APEnvironment.ObjectMgr.GetAllObjects(nProj))
            {
                // Unlike the overload above, this loads every object to test it, because the
                // predicate needs the object itself, and it loads each match a second time to
                // return it.
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(nProj, gd);
				if (typeof(T).IsAssignableFrom(mo.Object.GetType()))
                {
                    if (pred((T)mo.Object))
                    {
                        yield return GetObjToRead<T>(nProj, gd);
                    }
                }
            }
        }

        public static IList<IExtendedObject<IScriptObject>> GetAllModuleInstanceScriptObjects(Predicate<IModuleInstance> pred)
        {
            // Items are collected in a script engine list, and Cast plus ToList then copy them
            // into the returned list.
            IList<object> list = APEnvironment.ScriptEngine.CreatePythonList();
            IProject prim = APEnvironment.Engine.Projects.PrimaryProject;
            // With no primary project the result is an empty list.
            if (prim == null)
            {
                return list.Cast<IExtendedObject<IScriptObject>>().ToList();
            }
            foreach (IModuleInstance inst in GetAllObjectsOfType<IModuleInstanceObject>(prim.Handle))
            {
                if (pred(inst))
                {
                    // Passing a null project makes CreateScriptObject use the primary script
                    // project.
                    list.Add(CreateScriptObject(inst.InstanceGuid, null));
                }
            }
            return list.Cast<IExtendedObject<IScriptObject>>().ToList();
        }

        public static IList<T> CreatePythonListOfTpye<T>(IEnumerable<T> list)
        {
            IList<object> res = APEnvironment.ScriptEngine.CreatePythonList();
            // A null input gives an empty list rather than throwing.
            if (list != null)
            {
                foreach (var item in list)
                {
                    res.Add(item);
                }
            }
            return res.Cast<T>().ToList();
        }

        public static IExtendedObject<IScriptObject> CreateScriptObject(Guid gd, IExtendedObject<IScriptProject> project)
        {
            if (project == null)
            {
                return APEnvironment.ScriptDriverProjects.CreateScriptObject(APEnvironment.ScriptDriverProjects.PrimaryScriptProject, gd);
            }
            return APEnvironment.ScriptDriverProjects.CreateScriptObject(project, gd);
        }

        public static bool IsOfType<T>(IScriptObject scriptObj)
        {
            if (scriptObj == null)
            {
                return false;
            }
            IMetaObjectStub stub = GetStub(scriptObj.handle, scriptObj.guid);
            // Uses the stub, so the object itself is not loaded just to test its type.
            return (typeof(T)).IsAssignableFrom(stub.ObjectType);
        }

        public static bool StrEqIC(string str1, string str2)
        {
            return string.Compare(str1, str2, StringComparison.InvariantCultureIgnoreCase) == 0;
        }

        internal static bool HasModifierHide(IEnumerable<string> modifiers)
        {
            if (modifiers == null)
            {
                return false;
            }
            // Only this wrapper handles a null collection; HasModifier passes modifiers straight
            // to Fun.Exists.
            return HasModifier(modifiers, "HIDE");
        }

        internal static bool HasModifier(IEnumerable<string> modifiers, params string[] modifierToLookFor)
        {
            // True when any entry of modifiers equals any entry of modifierToLookFor, ignoring
            // case, so "hide" matches "HIDE".
            return Fun.Exists(modifiers, new Fun1<string, bool>(
                delegate(string st)
                {
                    return Fun.Exists(modifierToLookFor, new Fun1<string, bool>(
                        delegate(string stMod)
                        {
                            return StrEqIC(stMod, st);
                        }));
                }));
        }

        /// <summary>
        /// Declared inside SDH, so Predicate&lt;T&gt; in this class's signatures means this
        /// delegate rather than System.Predicate&lt;T&gt;, and callers must pass a compatible
        /// delegate or lambda.
        /// </summary>
        public delegate bool Predicate<T>(T obj);

        public static readonly Guid GUID_READ_MODULE_DECLS = new Guid("{32B0EB92-CE70-43b8-83D8-1AEACD8181E2}");
        public static readonly Guid GUID_GENERATE_CMD = new Guid("{917ACB80-E8A4-4c60-B3C5-C6289B9B9687}");
		public static readonly Guid GUID_GENERATE_UPLOAD_CMD = new Guid("{B91A3AA4-5445-480C-96C9-8E10B03378E1}");
        public static readonly Guid GUID_UPDATE_ALL_INSTANCES = new Guid("{D7716E93-8620-433e-BCB4-E0E2C5FB9ED9}");


        public static T GetObjToRead<T>(IProject proj, Guid guidObj)
        {
            return GetObjToRead<T>(proj.Handle, guidObj);
        }

        public static string GetText(int nProj, Guid gdTLO, string stId)
        {
            ITextListObject tl = GetObjToRead<ITextListObject>(nProj, gdTLO);
            int i;
            // Returns an empty string when the id is absent, without asking the text list for its
            // text.
            if (!tl.ContainsText(stId, 0, out i))
            {
                return string.Empty;
            }
            LanguageCode code = GetCurrentUILanguage();
            return GetTextFromTextList(tl, stId, code);
        }

        public static string GetTextFromTextList(ITextListObject tl, string stId, LanguageCode languageCode)
        {
            List<string> langIds = new List<string>(tl.Languages.Cast<string>());
            string stLangId = null;
            // Picks the best column: first the full code such as "de-CH", then the bare language
            // "de", then the column with an empty id, each match ignoring case.
            if (Fun.Exists(langIds, StrEq(languageCode.FullName)))
            {
                stLangId = languageCode.FullName;
            }
            else if (Fun.Exists(langIds, StrEq(languageCode.Language)))
            {
                stLangId = languageCode.Language;
            }
            else
            {
                stLangId = "";
            }
            return tl.GetTextFromID(stId, stLangId);
        }
        public class LanguageCode
        {
            private string m_stLanguage;
            private string m_stRegionCountry;

            /// <summary>
            /// Splits at the first '-': "en-US" gives en and US, "zh-Hans-CN" gives zh and Hans-CN,
            /// and "fr" gives fr with an empty region.
            /// </summary>
            public LanguageCode(string stCode)
            {
                if (string.IsNullOrEmpty(stCode)) { throw new ArgumentException("stCode"); }
                int k = stCode.IndexOf('-');
                if (k != -1)
                {
                    m_stLanguage = stCode.Substring(0, k);
                    m_stRegionCountry = stCode.Substring(k + 1);
                }
                else
                {
                    m_stLanguage = stCode;
                    m_stRegionCountry = "";
                }
                // Rejects a code that starts with '-', such as "-US", because that leaves the
                // language empty.
                if (m_stLanguage.Length == 0) { throw new ArgumentException("Invalid language"); }
            }
            public string Language
            {
                get { return m_stLanguage; }
            }
            public string CountryOrRegion
            {
                get { return m_stRegionCountry; }
            }
            public string FullName
            {
                get
                {
                    // Without a region the name is the language alone, so "fr" comes back as "fr",
                    // not "fr-".
                    if (m_stRegionCountry == "")
                    {
                        return m_stLanguage;
                    }
                    return m_stLanguage + "-" + m_stRegionCountry;
                }
            }
            public override string ToString()
            {
                return FullName;
            }
        }

        public static LanguageCode GetCurrentUILanguage()
        {
            // The culture name goes to the constructor above, so a culture whose Name is empty,
            // like the invariant culture, makes it throw ArgumentException.
            return new LanguageCode(GetCurrentCultureInfo().Name);
        }

        public static System.Globalization.CultureInfo GetCurrentCultureInfo()
        {
            ComponentManager componentMgr = ComponentManager.Singleton;
            // Uses the thread's UI culture when the component manager is set to follow the OS, and
            // otherwise its configured startup culture.
            return componentMgr.SameStartupCultureAsOS ? System.Threading.Thread.CurrentThread.CurrentUICulture : componentMgr.SpecificStartupCulture;
        }

        public static Fun1<string, bool> StrEq(string stBase)
        {
            // Returns a case-insensitive equality test bound to stBase, for use with Fun.Exists.
            return new Fun1<string, bool>(
                delegate(string st)
                {
                    return SDH.StrEqIC(stBase, st);
                });
        }

    }
}
