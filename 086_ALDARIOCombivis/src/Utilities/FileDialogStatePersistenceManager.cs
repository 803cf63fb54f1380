/*
 * Remembers the last directory for each file dialog, keyed by a Guid the caller chooses, and keeps
 * the set in a user option as an XML-serialized list. The dictionary is loaded lazily on the first
 * save or restore call, and every save rewrites the whole option. Storage and restore errors are
 * swallowed, so a failed write leaves memory and option out of step, and a failed read yields no
 * directory.
 */
namespace ALDARIO.Combivis.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;

    using static ALDARIO.Combivis.Options.OptionAccess;
    using ALDARIO.Combivis.Options.Base;

    using Aldario.Common.XmlUtilities;

    /// <summary>
    /// Manages how file dialogs are restored and presisted.
    /// </summary>
    [TypeGuid("{F1A57D36-269E-43B9-BA9C-C4A8FA0B3F4D}")]
    public class FileDialogStatePersistenceManager : IFileDialogStatePersistence2
    {
        /// <summary>
        /// Saves the states to options.
        /// </summary>
        private void saveToOptions()
        {
            try
            {
                // Only the dictionary values are serialized; on load the keys are rebuilt from
                // each state's own Guid.
                OptionHelper.SetALDARIOOption("ALDARIO_FILEDIALOGSTATES", XmlDeSerializer.XMLSerializeToString(new List<FileDialogState>(_states.Values), xmlRootNode: true), ALDARIOOptionRoot.User);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Restores the states from options.
        /// </summary>
        private void restoreFromOptions()
        {
            try
            {
                // The dictionary is created before reading, so _states is non-null after this call
                // even when the option is missing or unreadable.
                _states = new Dictionary<Guid, FileDialogState>();
                var states = OptionHelper.GetALDARIOOption<string>("ALDARIO_FILEDIALOGSTATES", (string)null, ALDARIOOptionRoot.User);
                if (string.IsNullOrEmpty(states))
                    return;
                // A repeated Guid in the stored list makes Add throw; the exception is swallowed
                // and only the entries read before it stay loaded.
                foreach (var fds in XmlDeSerializer.XMLDeserializeString<List<FileDialogState>>(states))
                    _states.Add(fds.Guid, fds);
            }
            catch (Exception)
            {
            }
        }

        #region Dictionary
        private Dictionary<Guid, FileDialogState> _states;          // Saved States
        #endregion

        #region IFileDialogStateManager Members

        /// <summary>
        /// Saves the state.
        /// </summary>
        /// <param name="fd">The fd.</param>
        /// <param name="guid">The GUID.</param>
        public void SaveState(System.Windows.Forms.FileDialog fd, Guid guid)
        {
            if (_states == null)
                restoreFromOptions();

            // Replaces any earlier state for the same Guid, so each dialog keeps only its latest
            // state.
            if (!(_states.ContainsKey(guid)))
            {
                _states.Add(guid, new FileDialogState(fd, guid));
            }
            else
            {
                _states[guid] = new FileDialogState(fd, guid);
            }
            saveToOptions();
        }

        /// <summary>
        /// Restores the state.
        /// </summary>
        /// <param name="fd">The fd.</param>
        /// <param name="guid">The GUID.</param>
        public void RestoreState(System.Windows.Forms.FileDialog fd, Guid guid)
        {
            if (_states == null)
                restoreFromOptions();

            if (_states.ContainsKey(guid))
            {
                try
                {
                    // Only the remembered directory is applied, as InitialDirectory; a failure
                    // here leaves the dialog unchanged.
                    fd.InitialDirectory = _states[guid].Directory;
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region IFileDialogStatePersistence Members

        /// <summary>
        /// Saves the state.
        /// </summary>
        /// <param name="fileOrDir">The file or dir.</param>
        /// <param name="guid">The GUID.</param>
        public void SaveState(string fileOrDir, Guid guid)
        {
            // Same add-or-replace and immediate write as the dialog overload, but the state is
            // built from a path string.
            if (_states == null)
                restoreFromOptions();

            if (!(_states.ContainsKey(guid)))
            {
                _states.Add(guid, new FileDialogState(fileOrDir, guid));
            }
            else
            {
                _states[guid] = new FileDialogState(fileOrDir, guid);
            }
            saveToOptions();
        }

        /// <summary>
        /// Restores the state.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns></returns>
        public string RestoreState(Guid guid)
        {
            try
            {
                if (_states == null)
                    restoreFromOptions();

                if (_states.ContainsKey(guid))
                {
                    var fds = _states[guid];
                    return fds.Directory;
                }
            }
            catch (Exception)
            {
            }
            // An unknown Guid or any exception gives an empty string.
            return string.Empty;
        }
        #endregion
    }
}
