/*
 * Persists lookup tables that map applications and module instances to the Guids of generated
 * folders, CFC objects and function block GVLs, so a later run can find objects created earlier.
 * Setters overwrite existing entries, and the TryToGet methods report a miss by returning false.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    [TypeGuid("{E2B4E0A7-A20A-4FD7-8040-F98215B8AEC3}")]
    [StorageVersion("3.5.5.0")]

    public class CFCGenStoredData : GenericObject2
    {
        /// <summary>
        /// Keyed by the application Guid's text with the folder ID appended directly, with no
        /// separator; the folder ID keeps its case.
        /// </summary>
        [DefaultSerialization("CFCFolders")]
        [StorageVersion("3.5.5.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CleanCopy)]
        Dictionary<string, Guid> m_gdCFCFolders;

        /// <summary>
        /// Outer key is the module instance Guid; inner keys are CFC names upper-cased by
        /// SetCFCGuidForInstance, so lookups ignore case.
        /// </summary>
        [DefaultSerialization("KnownCFCs")]
        [StorageVersion("3.5.5.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CleanCopy)]
        Dictionary<Guid, Dictionary<string, Guid>> m_KnownCFCs;

        /// <summary>
        /// Maps an application Guid to the Guid of its function block GVL.
        /// </summary>
        [DefaultSerialization("FBGVLs")]
        [StorageVersion("3.5.5.0")]
        [StorageIgnorable]
        [DefaultDuplication(DuplicationMethod.CleanCopy)]
        Dictionary<Guid, Guid> m_gdFBGVLs;

        /// <summary>
        /// All three tables start empty, so every lookup returns false until something is set.
        /// </summary>
        public CFCGenStoredData()
        {
            m_gdCFCFolders = new Dictionary<string, Guid>();
            m_KnownCFCs    = new Dictionary<Guid, Dictionary<string, Guid>>();
            m_gdFBGVLs     = new Dictionary<Guid, Guid>();
        }

        public bool TryToGetFolderForApp(Guid gdApp, string stFolderUniqueID, out Guid gdFolder)
        {
            // SetFolderGuidForApp builds the key the same way, so a hit needs the same application
            // and the exact same folder ID text.
            string key = gdApp.ToString() + stFolderUniqueID;
            return m_gdCFCFolders.TryGetValue(key, out gdFolder);
        }

        public void SetFolderGuidForApp(Guid gdApp, string stFolderUniqueID, Guid gdFolder)
        {
            string key = gdApp.ToString() + stFolderUniqueID;
            m_gdCFCFolders[key] = gdFolder;
        }

        public void SetCFCGuidForInstance(Guid gdModuleInstance, string stNameCFC, Guid gdCFC)
        {
            Dictionary<string, Guid> nameTable = null;
            // Creates the per-instance name table on first use; later calls reuse it.
            if (! m_KnownCFCs.TryGetValue(gdModuleInstance, out nameTable)) {
                nameTable = new Dictionary<string,Guid>();
                m_KnownCFCs[gdModuleInstance] = nameTable;
            }
            // Upper-casing makes "Main" and "MAIN" one entry, and the later call overwrites the
            // stored Guid.
            nameTable[stNameCFC.ToUpperInvariant()] = gdCFC;
        }
        
        public bool TryToGetCFCGuid(Guid gdModuleInstance, string stNameCFC, out Guid gdCFC)
        {
            Dictionary<string, Guid> nameTable = null;
            if (m_KnownCFCs.TryGetValue(gdModuleInstance, out nameTable)) {
                return nameTable.TryGetValue(stNameCFC.ToUpperInvariant(), out gdCFC);
            }
            // An unknown instance sets the out value to Guid.Empty.
            gdCFC = Guid.Empty;
            return false;
        }

        /// <summary>
        /// Yields each instance Guid paired with each stored upper-cased name, not the CFC Guid. An
        /// instance with an empty table yields nothing, and changing the tables during enumeration
        /// throws, because it walks the live dictionaries.
        /// </summary>
        public IEnumerable<KeyValuePair<Guid, string>> AllGuidNamePairsForCFCs
        {
            get
            {
                foreach (Guid gdInst in m_KnownCFCs.Keys) {
                    Dictionary<string, Guid>.KeyCollection nameKeys = m_KnownCFCs[gdInst].Keys;
                    foreach (string stName in nameKeys) {
                        yield return new KeyValuePair<Guid,string>(gdInst, stName);
                    }
                }
            }
        }

        public bool TryToGetFBGVLForApp(Guid gdApp, out Guid gdFBGVL)
        {
            return m_gdFBGVLs.TryGetValue(gdApp, out gdFBGVL);
        }

        public void SetFBGVLGuidForApp(Guid gdApp, Guid gdFBGVL)
        {
            m_gdFBGVLs[gdApp] = gdFBGVL;
        }

    }
}
