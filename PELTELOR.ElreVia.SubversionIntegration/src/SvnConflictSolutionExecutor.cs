// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>Carries out a conflict solution for the scope items of a solver.</summary>
    public delegate void SvnConflictSolutionExecutor(ISvnConflictSolver solver, IEnumerable<ISvnConflictSolutionScopeItem> scope);
}
