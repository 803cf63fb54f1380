/*
 * Returns the project generators available for a given parameter of untyped object kind.
 */
using System.Collections.Generic;

namespace ALDARIO.Configurator.Interfaces.ProjectExport
{
    public interface IProjectGeneratorProvider
    {
        IEnumerable<IProjectGenerator> GetProjectGenerators(object parameter);
    }
}
