using System;
using PELTELOR.ElreVia.Core.Components;

namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>
    /// Static access point for the update components. All members are static, so every caller
    /// shares the same cached instances.
    /// </summary>
    public class UpdateUtilities
    {
        // --- Caching of components. ---

        private static IUpdateHelper _updateHelper;

        // --- Update follow up actions ---
        private static IUpdateFollowUpAction _updateFollowUpAction_ReloadParameters;
        /// <summary>
        /// Each action has its own field, so creating one action never creates the others.
        /// </summary>
        private static IUpdateFollowUpAction _updateFollowUpAction_RestartProgram;
        private static IUpdateFollowUpAction _updateFollowUpAction_TerminateProgram;
        private static IUpdateFollowUpAction _updateFollowUpAction_RecommendSystemRestart;

        // --- GUIDs ---
        private static readonly Guid GUID_UpdateFollowUpAction_ReloadParameters = new Guid("{915F2EE1-2DEA-490E-AD7E-3B91947CBE0D}");
        /// <summary>
        /// Each follow-up action is created from its GUID, so the value must match the registered
        /// component. Changing it points the property at a different component or at none.
        /// </summary>
        private static readonly Guid GUID_UpdateFollowUpAction_RestartProgram = new Guid("{301DB26E-3626-4332-8EF6-BE7343242B83}");
        private static readonly Guid GUID_UpdateFollowUpAction_TerminateProgram = new Guid("{DF346A78-FDA4-40C4-BD19-AA8C580E3D92}");
        private static readonly Guid GUID_UpdateFollowUpAction_RecommendReboot = new Guid("{46B37CBC-FDBA-4C76-B02F-75F5311999F8}");

        /// <summary>
        /// Zentrale Instanz an der man auf die IUpdateHelper Schnittstelle zugreifen kann
        /// </summary>
        public static IUpdateHelper UpdateHelper
        {
            get
            {
                if (_updateHelper == null)
                {
                    // Created on first read and then kept for the rest of the process. If creation
                    // yields null, nothing is stored, so the next read tries again.
                    _updateHelper = ComponentManager.Singleton.CreateInstance<IUpdateHelper>(ALDARIOCommonConstants.GUID_UpdateHelper);
                }
                return _updateHelper;
            }
        }

        /// <summary>
        /// Zentrale Instanz an der man auf die IUpdateManager Schnittstelle zugreifen kann
        /// </summary>
        public static IUpdateManager UpdateManager
        {
            get
            {
                // Not cached like the other members: the system instance is requested from the
                // instance factory on every read, so each access goes through the component
                // manager.
                return ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IUpdateManager>();
            }
        }

        /// <summary>
        /// Zentrale Instanz an der man auf die IUpdateFollowUpAction Schnittstelle zum reload der parameter
        /// </summary>
        public static IUpdateFollowUpAction UpdateFollowUpAction_ReloadParameters
        {
            get
            {
                if (_updateFollowUpAction_ReloadParameters == null)
                {
                    // Same lazy pattern as the update helper: one instance per action type,
                    // created on first use and reused afterwards.
                    _updateFollowUpAction_ReloadParameters = ComponentManager.Singleton.CreateInstance<IUpdateFollowUpAction>(GUID_UpdateFollowUpAction_ReloadParameters);
                }
                return _updateFollowUpAction_ReloadParameters;
            }
        }

        /// <summary>
        /// Zentrale Instanz an der man auf die IUpdateFollowUpAction Schnittstelle zum restart des programms zugreifen kann
        /// </summary>
        public static IUpdateFollowUpAction UpdateFollowUpAction_RestartProgram
        {
            get
            {
                if (_updateFollowUpAction_RestartProgram == null)
                {
                    _updateFollowUpAction_RestartProgram = ComponentManager.Singleton.CreateInstance<IUpdateFollowUpAction>(GUID_UpdateFollowUpAction_RestartProgram);
                }
                return _updateFollowUpAction_RestartProgram;
            }
        }

        /// <summary>
        /// Zentrale Instanz an der man auf die IUpdateFollowUpAction Schnittstelle zum beenden des programmes zugreifen kann
        /// </summary>
        public static IUpdateFollowUpAction UpdateFollowUpAction_TerminateProgram
        {
            get
            {
                if (_updateFollowUpAction_TerminateProgram == null)
                {
                    _updateFollowUpAction_TerminateProgram = ComponentManager.Singleton.CreateInstance<IUpdateFollowUpAction>(GUID_UpdateFollowUpAction_TerminateProgram);
                }
                return _updateFollowUpAction_TerminateProgram;
            }
        }

        /// <summary>
        /// Zentrale Instanz an der man auf die IUpdateFollowUpAction Schnittstelle zum Recommendieren eines System reboots zugreifen kann
        /// </summary>
        public static IUpdateFollowUpAction UpdateFollowUpAction_RecommendReboot
        {
            get
            {
                if (_updateFollowUpAction_RecommendSystemRestart == null)
                {
                    // The backing field is named RecommendSystemRestart while the property and
                    // GUID say RecommendReboot; all three belong to the same action.
                    _updateFollowUpAction_RecommendSystemRestart = ComponentManager.Singleton.CreateInstance<IUpdateFollowUpAction>(GUID_UpdateFollowUpAction_RecommendReboot);
                }
                return _updateFollowUpAction_RecommendSystemRestart;
            }
        }
    }
}
