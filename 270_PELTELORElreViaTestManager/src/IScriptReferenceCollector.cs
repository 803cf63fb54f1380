using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Collector for test script references
    /// </summary>
    [ReleasedInterface()]
    public interface IScriptReferenceCollector
    {
        /// <summary>
        /// Inits the collector
        /// </summary>
        /// <param name="stFullName">Fullname off the script</param>
		/// <param name="version">Version of the test script being collecting references from.</param>
        /// <param name="bIsNewestVersion">Indicates whether there are no newer test script versions</param>
        /// <remarks>When using IsNewestVersion you should consider using <see cref="ICR2TestRepository.IsLatestTestScriptVersion"/> instead.</remarks>
        void Initialize(string stFullName, Version version, bool bIsNewestVersion);
        /// <summary>
        /// Collects references from the given <paramref name="script"/>.
        /// </summary>
        /// <param name="script">Test script, see <see cref="Initialize"/>.</param>
		/// <remarks>
		/// Required packages are retrieved from <see cref="ICR2TestScript.GetRequiredPackages"/>, those test scripts are searched for subsequent references.
		/// Calls to <see cref="ICR2TestScript.GetReferences"/> return all test scripts referenced by the given <paramref name="script"/> and all its required packages.
		/// Calls of the retrieved object <see cref="ICR2TestScriptRef.GetReferences"/> return test script referenced by a single test script reference, each of which may sub-refer test scripts.
		/// </remarks>
		void CollectReferences(ITestScript script);

		/// <summary>
		/// The collected test script references.
		/// </summary>
		IList<ITestScriptReference> AllScriptReferences { get; }
    }
}
