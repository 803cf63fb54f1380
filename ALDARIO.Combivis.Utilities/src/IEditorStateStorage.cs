// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the navigation state of editors, kept with the project.
namespace ALDARIO.Combivis.Utilities
{
    /// <summary>An editor state storage that also keeps the states beside the project file (part 086, PersistentEditorStateStorage).</summary>
    public interface IEditorStateStorage : IVolatileEditorStateStorage
    {
    }
}
