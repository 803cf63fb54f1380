/*
 * Exposes a MappingVariable, and separately a suspend and resume pair for property reloading.
 */
namespace CodeBase.Mappings
{
    public interface IMappingVariable
    {
        MappingVariable MappingVariable { get; }
    }

    public interface IPropertyReload
    {
        void SuspendReload();

        void ResumeReload();
    }
}
