// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the navigation state of editors.
using System;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>Keeps a text state per editor object and state id while the project is open (part 086, VolatileEditorStateStorage).</summary>
    public interface IVolatileEditorStateStorage
    {
        void SetEditorState(Guid objectGuid, Guid stateId, string state);

        /// <summary>The state, or null when none is kept.</summary>
        string GetEditorState(Guid objectGuid, Guid optionId);
    }
}
