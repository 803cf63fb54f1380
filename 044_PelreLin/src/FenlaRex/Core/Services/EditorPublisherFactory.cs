/*
 * Serves the editor publisher through the factory interface by returning EditorPublisher.Instance
 * rather than constructing a publisher per call.
 */
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.Core.Services
{
    [TypeGuid("{F6B10C6E-82F9-4C71-9C4E-710D36460945}")]
    public class EditorPublisherFactory : IEditorPublisherFactory
    {
        public IEditorPublisher Create()
        {
            return EditorPublisher.Instance;
        }
    }
}
