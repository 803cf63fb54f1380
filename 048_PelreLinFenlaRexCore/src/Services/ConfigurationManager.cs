/*
 * A single shared manager owns one ConfigurationData and links it to the primary project's archive
 * object. The archive is found by scanning project root nodes for the first whose object type
 * implements IDeltaArchiveObject. Saving creates that object when it is missing, which happens
 * only for projects whose profile carries a version constraint on a fixed library GUID, then
 * writes the data into it. Loading clears the data first and fills it only when an archive exists,
 * returning the same instance either way.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Archive;
using PelreLin.FenlaRex.Core.ProjectArchive;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Core.View;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Linq;

namespace PelreLin.FenlaRex.Core.Services
{
    /// <summary>
    /// Manager or factory for configuration
    /// </summary>
    [TypeGuid("{98DF0D16-212D-434F-8B1B-6D5D7B1F2E0D}")]
    internal class ConfigurationManager : IConfigurationManager2
    {
        /// <summary>
        /// Created once; ConfigurationMgrFactory returns this instance, so every caller shares the
        /// same _configData.
        /// </summary>
        private static readonly ConfigurationManager _instance = new ConfigurationManager();
        public static ConfigurationManager Instance
        { 
            get { return _instance;}
        }
        private ConfigurationData _configData = new ConfigurationData();
        /// <summary>
        /// DIA Configuration Data in current projct
        /// </summary>
        public IConfigurationData ConfigData
        {
            get { return _configData;}
        }
        /// <summary>
        /// Clear all device and fieldbus configuration
        /// </summary>
        public void ClearConfigData()
        {
            _configData.Clear();
        }
        /// <summary>
        /// Find Archive Object from project structure
        /// </summary>
        /// <returns>Found first one node arhive object node</returns>
        public IPSNode GetArchiveNode()
        {
            // Returns null when no root node holds an archive object; callers check for that.
            return ProjectStructureHelper.GetRootNodes().FirstOrDefault(node => { return typeof(IDeltaArchiveObject).IsAssignableFrom(node.ObjectType); });
        }
        /// <summary>
        /// Save DIA Configuration to ArchiveObject in project
        /// </summary>
        public void SaveConfiguration()
        {
            var archiveNode = GetArchiveNode();
            if (archiveNode == null)//如果沒有archiveObject就CreateArchiveObject()
            {
                // CreateArchiveObject returns false for a non-DIA project or an existing archive;
                // then the second lookup can still yield null and nothing is saved.
                CreateArchiveObject();
                archiveNode = GetArchiveNode();//有archiveObject再抓取一次
            }
            if (archiveNode != null)
            {
                // The bool from Save is discarded, so a failed save is not reported to the caller.
                _configData.Save(archiveNode);
            }
        }
        /// <summary>
        /// Load DIA Configuration from ArchiveObject
        /// </summary>
        /// <returns>Loaded Data</returns>
        public IConfigurationData LoadConfiguration()
        {
            // Clearing before the lookup means a project without an archive object loads as empty
            // data rather than keeping the previous project's lists.
            _configData.Clear();
            var archiveNode = GetArchiveNode();
            if (archiveNode != null)
            {
                _configData.Load(archiveNode);
            }

            return _configData;
        }
        /// <summary>
        /// Create ArchiveObject for current opened project
        /// </summary>
        public bool CreateArchiveObject()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (!IsDiaProject(project))
            { return false; }
            if (IsArchiveObjectExist())
                return false;

            // The version is stored on the shared data before the object is added, so it is set
            // even though no Load has run.
            _configData.ProjectVersion = CompatibilityController.GetProductVersionStr();
            DeltaDevicesArchiveObject archiveObj = new DeltaDevicesArchiveObject();
            // Added under the primary project's handle with an empty parent Guid, a fresh object
            // Guid and the name "ArchiveObject".
            APEnvironment.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), archiveObj, "ArchiveObject", -1);


            return true;
        }
        /// <summary>
        /// Check ArchiveObject exist or not in current project 
        /// </summary>
        public bool IsArchiveObjectExist()
        {
            return ProjectStructureHelper.GetRootNodes().Any(node =>
            { return typeof(IDeltaArchiveObject).IsAssignableFrom(node.ObjectType); });
        }
        public bool IsDiaProject(IProject project)
        {
            if (project == null)
            { return false; }
            
            // A failed profile lookup falls through to false.
            if (project.GetProfile(out Profile profile, out string _))
            {
                Guid deltaCommLibVersion = new Guid(0x2df3eb82, 0x84bb, 0x433f, 0x9d, 0x8b, 0x8e, 0xec, 0xcf, 0xa6, 0x30, 0x4e);
                // The profile counts as DIA only when it has a version constraint for this fixed
                // library GUID.
                if (profile.GetVersionConstraint(deltaCommLibVersion) != null)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Get System Product Version
        /// </summary>
        public Version GetProductVersion()
        {
            return CompatibilityController.GetProductVersion();
        }
        /// <summary>
        /// ProjectStructureHelper
        /// </summary>
        protected IProjectStructureHelper ProjectStructureHelper
        {
            // Resolved from APEnvironment on every access instead of being cached.
            get { return APEnvironment.ProjectStructureHelper; }
        }
    }
}
