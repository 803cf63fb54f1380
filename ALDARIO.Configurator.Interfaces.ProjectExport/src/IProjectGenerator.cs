// Missing vendor code (ALDARIO.Configurator.Interfaces.ProjectExport), written for part 097: one generator of a project.
namespace ALDARIO.Configurator.Interfaces.ProjectExport
{
    /// <summary>
    /// Generates a part of the target project. Providers (IProjectGeneratorProvider, part 097) list
    /// them and the generation preview holds them; its callers use no member of it.
    /// </summary>
    public interface IProjectGenerator
    {
    }
}
