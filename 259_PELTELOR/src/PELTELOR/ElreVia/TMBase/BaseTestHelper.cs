using System;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager;

using PELTELOR.ElreVia.TestManager.Storage.Documents;

using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.TaskConfig;
using System.Text.RegularExpressions;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Klasse, die eventuelle nötige Funktionen zur Verfügung stellt
    /// </summary>
    internal abstract class BaseTestHelper
    {
        /// <summary>
        /// Gibt das IMetaObject zu einem POU oder Methoden-Namen zurück
        /// </summary>
        /// <param name="nProjectHandle">Das Projekthandle</param>
        /// <param name="stPouName">Der Name des Meta-Objektes</param>
        /// <param name="bToModify">Soll das MetaObject mit der einer read/write-Referenz geholt werden</param>
        /// <returns>Das gefundene IMetaObject</returns>
        public static IMetaObject GetPouOrMethodByName(int nProjectHandle, string stPouName, bool bToModify)
        {
            // The name is split at dots into path segments; empty segments from leading, trailing
            // or doubled dots are dropped, so "A..B." looks up ["A","B"].
            string[] fullQualifiedName = stPouName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            Guid[] ag = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, fullQualifiedName);
            IMetaObjectStub mos = FindMetaObject(nProjectHandle, ag, new Type[] { typeof(IPOUObject), typeof(IPOUMethodObject) });
            // A dotted name that finds nothing is not retried, because the whole string would only
            // fail again as a single segment.
            if (mos == null)
            {
                //no POU/Method with qualified name found, try unqualified name                
                if (!stPouName.Contains("."))
                {
                    ag = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, stPouName);
                    mos = FindMetaObject(nProjectHandle, ag, new Type[] { typeof(IPOUObject), typeof(IPOUMethodObject) });
                }
            }
            // Null here means neither lookup found a POU or method; callers must expect null
            // rather than an exception.
            if (mos != null)
            {
                // With bToModify set the object is fetched for writing through GetObjectToModify,
                // otherwise through GetObjectToRead.
                if (bToModify)
                    return APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, mos.ObjectGuid);
                else
                    return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ObjectGuid);
            }
            return null;
        }

        /// <summary>
        /// Finds only task objects; unlike GetPouOrMethodByName there is no fallback lookup by
        /// unqualified name.
        /// </summary>
        public static IMetaObject GetTaskByName(int nProjectHandle, string stPouName, bool bToModify)
        {
            return GetMetaObjectByName(nProjectHandle, stPouName, bToModify, typeof(ITaskObject));
        }

        /// <summary>
        /// Generic form of the name lookup: a hit is the first object whose type is assignable to
        /// any of allowedTypes, and no match gives null.
        /// </summary>
        public static IMetaObject GetMetaObjectByName(int nProjectHandle, string stPouName, bool bToModify, params Type[] allowedTypes)
        {
            string[] fullQualifiedName = stPouName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            Guid[] ag = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle, fullQualifiedName);
            IMetaObjectStub mos = FindMetaObject(nProjectHandle, ag, allowedTypes);
            if (mos == null)
                return null;
            if (bToModify)
                return APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, mos.ObjectGuid);
            else
                return APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, mos.ObjectGuid);

        }

        /// <summary>
        /// Sucht das gewünschte Objekt in der Menge der übergebenen Objekten
        /// </summary>
        /// <param name="nProjectHandle">Das Projekthandle</param>
        /// <param name="objectGuids">Liste der zu durchsuchenden Objekte</param>
        /// <param name="allowedTypes">Erlaubte Typen des zu suchenden Objekts</param>
        /// <returns>Das MetaObject-Interface oder null falls nichts gefunden wurde</returns>
        private static IMetaObjectStub FindMetaObject(int nProjectHandle, Guid[] objectGuids, params Type[] allowedTypes)
        {
            // Returns the first match in the order GetAllObjects delivers the GUIDs, so with
            // duplicate names that order decides which object wins.
            foreach (Guid guid in objectGuids)
            {
                IMetaObjectStub meta = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                foreach (var t in allowedTypes)
                {
                    // IsAssignableFrom also accepts types derived from or implementing the allowed
                    // type, not only an exact match.
                    if (t.IsAssignableFrom(meta.ObjectType))
                    {
                        return meta;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gibt die gefragte Konfiguration zurück. Falls nicht vorhanden, wird die Exception TestPreconditionsException geworfen
        /// </summary>
        /// <param name="action">Die ITestAction, auf die die Konfiguration referenziert</param>
        /// <param name="stName">Die Konfigurationseinstellung</param>
        /// <returns>Die verlangte Konfigurationseinstellung</returns>
        public static ITestActionConfigurationEntry GetConfigEntry(ITestAction action, string stName)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stName];
            if (entry == null)
            {
                // Missing configuration counts as a failed precondition of the test, not as a test
                // failure.
                throw new PELTELOR.ElreVia.TestManager.Execution.TestPreconditionsException("Missing configuration " + stName);
            }
            return entry;
        }

        /// <summary>
        /// Gibt die gefragte Konfiguration zurück. Falls nicht vorhanden, wird ein neuer Eintrag in der Konfiguration erstellt.
        /// </summary>
        /// <param name="action">Die ITestAction, auf die die Konfiguration referenziert</param>
        /// <param name="stName">Die Konfigurationseinstellung</param>
        /// <returns>Die Konfigurationseinstellung</returns>
        public static ITestActionConfigurationEntry GetOrCreateConfigEntry(ITestAction action, string stName)
        {
            ITestActionConfigurationEntry entry = action.Configuration[stName];
            if (entry == null)
            {
                // The new entry is added to the action's configuration and stays there after this
                // call returns.
                return action.Configuration.Add(stName);
            }
            return entry;
        }

        /// <summary>
        /// Validiert, ob stCompare den Wildcards entspricht
        /// </summary>
        /// <param name="stNameFilter">Der Name des Filters</param>
        /// <param name="stCompare">Die zu vergleichende Zeichenkette</param>
        /// <returns>true falls die Filter für den Vergleich zutreffen</returns>
        public static bool MatchWildCards(string stNameFilter, string stCompare)
        {
            // The filter is escaped first so only ? (exactly one character) and * (any run) act as
            // wildcards, e.g. "Pou*" matches "POU_1" ignoring case. Singleline lets them span
            // newlines, and \A...\Z anchor the whole string, although \Z also accepts a single
            // trailing newline.
            Regex r = new Regex(@"\A" + Regex.Escape(stNameFilter).Replace(@"\?", ".").Replace(@"\*", ".*") + @"\Z", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return r.IsMatch(stCompare);
        }
    }
}
