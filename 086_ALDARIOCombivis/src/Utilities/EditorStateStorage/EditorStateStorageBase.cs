/*
 * Keeps string editor states in two levels of dictionary: the outer key is an object Guid and the
 * inner key is a state id. The constructor subscribes to view-closed and project-closing events. A
 * closed editor view drops its object's states unless the restore-navigation option is on. Closing
 * the primary project is passed on to the derived class through OnPrimaryProjectClosing.
 * SetEditorState and GetEditorState both go through getEditorStateStorageForObject, which creates
 * the inner dictionary on first use, and both swallow every exception.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using ALDARIO.Combivis.Options;
using Aldario.Common.XmlUtilities;

namespace ALDARIO.Combivis.Utilities.EditorStateStorage
{
    /// <summary>
    /// this class has the responsibility to memorize the editor state per editor object and there state objects.
    /// </summary>
    internal abstract class EditorStateStorageBase : IEditorStateStorage, IVolatileEditorStateStorage
    {
        public EditorStateStorageBase()
        {
            APEnvironment.Frame.ViewClosed += Frame_ViewClosed;
            APEnvironment.ObjectMgr.ProjectClosing += ObjectMgr_ProjectClosing;
        }

        /// <summary>
        /// Inner dictionaries are created as XmlDictionary instances but are stored and read
        /// through the Dictionary type.
        /// </summary>
        protected Dictionary<Guid, Dictionary<Guid, string>> _editorStateStorage = new Dictionary<Guid, Dictionary<Guid, string>>();

        /// <summary>
        /// Raised only when the closing project's handle matches the primary project's handle.
        /// </summary>
        protected abstract void OnPrimaryProjectClosing();

        private void ObjectMgr_ProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            // When there is no primary project, or another project is closing, nothing happens.
            if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
            {
                OnPrimaryProjectClosing();
            }
        }

        private void Frame_ViewClosed(object sender, ViewEventArgs e)
        {
            // States are only discarded when restoring after reopen is disabled; with the option
            // on, they stay until the derived class clears them.
            if (!OptionAccess.BaseOptions.RestoreEditorNavigationStateAfterReOpen && e.View is IEditorView && ((IEditorView)e.View).Editor != null && _editorStateStorage.ContainsKey(((IEditorView)e.View).Editor.ObjectGuid))
            {
                _editorStateStorage.Remove(((IEditorView)e.View).Editor.ObjectGuid);
            }
        }

        /// <summary>
        /// Even a read creates an empty inner dictionary for an unknown object, so an object Guid
        /// stays in the storage after any get or set.
        /// </summary>
        private Dictionary<Guid, string> getEditorStateStorageForObject(Guid objectGuid)
        {
            if (!_editorStateStorage.ContainsKey(objectGuid))
            {
                _editorStateStorage.Add(objectGuid, new XmlDictionary<Guid, string>());
            }

            return _editorStateStorage[objectGuid];
        }

        public virtual void SetEditorState(Guid objectGuid, Guid stateId, string state)
        {
            try
            {
                Dictionary<Guid, string> editorStateStorage = getEditorStateStorageForObject(objectGuid);
                // Adding null first and then assigning gives the same result whether or not the id
                // existed: the id ends up holding the given state, which may itself be null.
                if (!editorStateStorage.ContainsKey(stateId))
                {
                    editorStateStorage.Add(stateId, null);
                }
                editorStateStorage[stateId] = state;
            }
            catch (Exception)
            {
                // ignore any exceptions, it only degrades the user experience
            }
        }

        /// <summary>
        /// An unknown id yields null and is recorded with a null value, so later ContainsKey checks
        /// find it; if anything throws, null is returned as well.
        /// </summary>
        public virtual string GetEditorState(Guid objectGuid, Guid optionId)
        {
            try
            {
                Dictionary<Guid, string> editorStateStorage = getEditorStateStorageForObject(objectGuid);
                if (!editorStateStorage.ContainsKey(optionId))
                {
                    editorStateStorage.Add(optionId, null);
                }
                return editorStateStorage[optionId];
            }
            catch (Exception)
            {
                // ignore any exceptions, it only degrades the user experience
                return null;
            }
        }
    }
}
