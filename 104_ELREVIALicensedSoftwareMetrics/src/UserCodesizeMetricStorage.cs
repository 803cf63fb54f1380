/*
 * Keeps the single shared table of per-application user code sizes and computes sizes on demand.
 * An update fetches the application's compiled set from the compile service, runs the size
 * calculation and stores the size and compile context together. A missing compiled set resets the
 * entry instead. Once created, an entry stays in the table: removal and clear-all only set its
 * size and context to null.
 */
using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;

namespace ELREVIA.LicensedSoftwareMetrics
{
    /// <summary>
    /// This calculator determines the code sizes for each project worker managed by the user code size license provider.
    /// It supports access to the result during code generation and provides the overview containing all applications of the project.
    /// </summary>
    internal class UserCodesizeMetricStorage
    {
        /// <summary>
        /// One entry per application GUID; AllApplicationSizes exposes the same objects to the UI.
        /// </summary>
        readonly Dictionary<Guid, ApplicationUserCodeSizeDetailedForUI> _htUserCodeSizes;
        readonly UserCodesizeCalculation _codeSizeCalculator;

        /// <summary>
        /// The single shared instance; the private constructor prevents any other.
        /// </summary>
        internal static UserCodesizeMetricStorage Instance { get; } = new UserCodesizeMetricStorage();

        internal IEnumerable<KeyValuePair<Guid, ApplicationUserCodeSizeDetailedForUI>> AllApplicationSizes
        {
            // Returns the live dictionary. Enumerating it while a new application is being
            // registered throws, because registering adds a key.
            get { return _htUserCodeSizes; }
        }

        internal bool IsApplicationSizeKnown(Guid gdApp)
        {
            // Also true for applications whose size was reset to null by removal or clear-all.
            return _htUserCodeSizes.ContainsKey(gdApp);
        }

        internal int UpdateUserCodeSize(Guid gdApp)
        {
            ILMCompiledApplicationSet comcon = APEnvironment.LMServiceProvider.CompileService.GetCompiledApplicationSet(gdApp);
            if (comcon is null)
            {
                // Without a compiled set, the entry is reset (created first if new) and 0 is
                // returned, so 0 does not tell an empty application from an uncompiled one.
                RemoveForApplication(gdApp);
                return 0;
            }

            int userCodeSize = _codeSizeCalculator.CalculateCodeSize(comcon);
            SetForApplication(gdApp, comcon, userCodeSize);
            return userCodeSize;
        }

        void SetForApplication(Guid gdApplication, ILMCompiledApplicationSet comcon, int iUserCodeSize)
        {
            ApplicationUserCodeSizeDetailedForUI userCodeData = GetOrRegisterApplication(gdApplication);
            userCodeData.CodeSize = iUserCodeSize;
            userCodeData.CompileContext = comcon;
        }

        internal int SizeOfApplication(Guid gdApp)
        {
            // The indexer throws KeyNotFoundException for an application that was never
            // registered; the download provider turns that into its invalid result.
            ApplicationUserCodeSizeDetailedForUI userCodeData = _htUserCodeSizes[gdApp];
            {
                int? size = userCodeData.CodeSize;
                if (size.HasValue)
                    return size.Value;
            }

            // A reset entry, with a null size, is recalculated here, and the new size is stored as
            // well.
            int userCodeSize = UpdateUserCodeSize(gdApp);
            return userCodeSize;
        }

        internal void RemoveForApplication(Guid gdApp)
        {
            // Registers the application if it is unknown, so removal leaves a known entry with no
            // size.
            ApplicationUserCodeSizeDetailedForUI userCodeData = GetOrRegisterApplication(gdApp);
            userCodeData.CompileContext = null;
            userCodeData.CodeSize = null;
        }

        private ApplicationUserCodeSizeDetailedForUI GetOrRegisterApplication(Guid gdApplication)
        {
            ApplicationUserCodeSizeDetailedForUI userCodeData;
            if (!_htUserCodeSizes.TryGetValue(gdApplication, out userCodeData))
            {
                userCodeData = new ApplicationUserCodeSizeDetailedForUI(gdApplication);
                _htUserCodeSizes[gdApplication] = userCodeData;
            }
            return userCodeData;
        }

        internal void ClearAll()
        {
            foreach (ApplicationUserCodeSizeDetailedForUI userCodeData in _htUserCodeSizes.Values)
            {
                // Entries are kept, so each object and its Description remain for the UI tree
                // while Size becomes null.
                userCodeData.CompileContext = null;
                userCodeData.CodeSize = null;
            }
        }

        private UserCodesizeMetricStorage()
        {
            _htUserCodeSizes = new Dictionary<Guid, ApplicationUserCodeSizeDetailedForUI>();
            _codeSizeCalculator = new UserCodesizeCalculation();
        }
    }
}
