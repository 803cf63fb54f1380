// Stand-in of the host (IDE core) type IAutomaticRefactoringOperationDefiner: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Refactoring
{
    /// <summary>A plug-in that declares automatic refactoring contexts and operations, and which operations a context offers. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IAutomaticRefactoringOperationDefiner
    {
        /// <summary>Contexts declared: guid and name.</summary>
        IEnumerable<KeyValuePair<Guid, string>> DefinedContexts { get; }

        /// <summary>Operations declared: guid and name.</summary>
        IEnumerable<KeyValuePair<Guid, string>> DefinedOperations { get; }

        /// <summary>Operations offered: context guid and operation guid.</summary>
        IEnumerable<KeyValuePair<Guid, Guid>> AvailableOperations { get; }
    }
}
