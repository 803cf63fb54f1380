/*
 * Reports one automatic refactoring operation for the navigator control. It declares no contexts
 * or operations of its own. Through AvailableOperations it only pairs the operation keyed by
 * ConfigDesc_RenameObject with the context keyed by ConfigContext_Navigator.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Refactoring;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// Definition of <see cref="IAutomaticRefactoringOperation"/> instances for the navigator control.
    /// </summary>
    [TypeGuid("{6792203A-646E-45E7-9317-C6A5024A2E00}")]
    public class NavigatorControlAutomaticRefactoringOperationDefinitions : IAutomaticRefactoringOperationDefiner
    {
        internal static readonly Guid ConfigContext_Navigator = new Guid("{5146F6D9-6EE8-4406-B2EF-E0096E431E34}");
        internal static readonly Guid ConfigDesc_RenameObject = new Guid("{0BBE53AD-89AE-479A-8D87-804E90B5F3C0}");
     
        public IEnumerable<KeyValuePair<Guid, string>> DefinedContexts
        {
            // The sequence is empty, so this definer adds no contexts.
            get { yield break; }
        }

        public IEnumerable<KeyValuePair<Guid, string>> DefinedOperations
        {
            get { yield break; }
        }

        public IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations
        {
            get
            {
                // Each pair maps a context Guid to an operation Guid. Every enumeration yields
                // exactly this one pair.
                yield return new KeyValuePair<Guid, Guid>(ConfigContext_Navigator, ConfigDesc_RenameObject);
            }
        }
    }
}
