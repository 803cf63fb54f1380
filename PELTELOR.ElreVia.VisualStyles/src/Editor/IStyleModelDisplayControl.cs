// 283's own code that was not shipped, written for this build: a page of the style editor.
using System;

namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    public interface IStyleModelDisplayControl
    {
        StyleControl ParentControl { get; }

        void SetModel(StyleModel model);

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);

        void BeginUpdate();

        void EndUpdate();

        /// <summary>
        /// Runs what the page deferred during an action (resorting, focusing), once the action is done.
        /// </summary>
        void ExecuteOptionalDeferredActions();
    }
}
