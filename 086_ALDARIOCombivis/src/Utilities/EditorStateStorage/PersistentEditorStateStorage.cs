using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace ALDARIO.Combivis.Utilities.EditorStateStorage
{
    /// <summary>
    /// Persistent storage for the editor state.
    /// Stores the editor states in memory in a dictionary (Dictionary<ObjectGUID, Dictionary<OptionGUID, EditorState>>)
    /// and persists the whole content in a separate file ("project.navState") when the existing project is closed.
    /// When a new project is opened or the existing project is reopened (incl. reloading the file to memory), 
    /// the navigation states are restored.
    /// </summary>
    [TypeGuid("{65E97625-CC98-4CC7-8569-8C50E6B496A5}")]
    class PersistentEditorStateStorage : EditorStateStorageBase, IEditorStateStorage, IVolatileEditorStateStorage
    {
        #region CTOR

        /// <summary>
        /// The storage starts unloaded and is filled lazily on first get or set, so construction
        /// never touches the project file.
        /// </summary>
        public PersistentEditorStateStorage()
        {
            _editorStateStorage = null;
            // Dropping the cache on every primary project switch forces the next access to read
            // the state file of the new project instead of reusing the old one's entries.
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += Projects_PrimaryProjectSwitched;
        }

        private void Projects_PrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            _editorStateStorage = null;
        }

        #endregion

        #region OVERRIDE
        public override void SetEditorState(Guid objectGuid, Guid stateId, string state)
        {
            if (_editorStateStorage == null) //Project may have switched. Reload before using
            {
                _editorStateStorage = load();
            }
            base.SetEditorState(objectGuid, stateId, state);
        }

        public override string GetEditorState(Guid objectGuid, Guid optionId)
        {
            if (_editorStateStorage == null) //Project may have switched. Reload before using
            {
                _editorStateStorage = load();
            }
            return base.GetEditorState(objectGuid, optionId);
        }

        /// <summary>
        /// Persist failures are swallowed so that closing the project is never blocked by the state
        /// file.
        /// </summary>
        protected override void OnPrimaryProjectClosing()
        {
            try
            {
                if (_editorStateStorage != null)
                {
                    persist(_editorStateStorage);
                }
            }
            catch (Exception) { }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns an empty dictionary when restoring is disabled, when no state file exists, or
        /// when reading fails for any reason, so callers always get a usable dictionary.
        /// </summary>
        private Dictionary<Guid, Dictionary<Guid, string>> load()
        {
            try
            {
                var result = new Dictionary<Guid, Dictionary<Guid, string>>();

                if (!OptionAccess.BaseOptions.RestoreEditorNavigationStateAfterReOpen)
                {
                    return result;
                }

                var path = getStateStoragePath();

                if (File.Exists(path)) //Else use the default empty Dictionary
                {
                    var formatter = new BinaryFormatter();
                    // The binder limits deserialization to the list, pair and Guid types written
                    // by persist; any other type name throws and ends in the empty result below.
                    formatter.Binder = new NavStateSerializationBinder();
                    using (var fs = File.OpenRead(path))
                    {
                        var loadedData = (List<KeyValuePair<Guid, List<KeyValuePair<Guid, string>>>>)formatter.Deserialize(fs);

                        foreach (var objKvp in loadedData)
                        {
                            var objGuid = objKvp.Key;
                            var inner = new Dictionary<Guid, string>();

                            foreach (var optKvp in objKvp.Value)
                            {
                                // A duplicate key in the file makes Add throw, which discards the
                                // whole file through the catch below rather than keeping a partial
                                // state.
                                inner.Add(optKvp.Key, optKvp.Value);
                            }

                            result.Add(objGuid, inner);
                        }
                    }
                }
                return result;
            }
            catch(Exception) { return new Dictionary<Guid, Dictionary<Guid, string>>(); } //On Exception, create new Dictionary and proceed
        }

        
        /// <summary>
        /// Persist the dictionary content to a file named "project.navState" stored in the project folder of the open primary project.
        /// If no primary project is open, no action is taken
        /// </summary>
        private void persist(Dictionary<Guid, Dictionary<Guid,string>> states)
        {
            // When restoring is disabled nothing is written, so a file left over from earlier
            // stays untouched and is ignored by load.
            if (!OptionAccess.BaseOptions.RestoreEditorNavigationStateAfterReOpen)
            {
                return;
            }

            //Remove unused entries first
            clean(states);

            // The nested dictionaries are flattened into lists of key value pairs, the same shape
            // load expects and the binder allows.
            List<KeyValuePair<Guid, List<KeyValuePair<Guid, string>>>> serializableData = new List<KeyValuePair<Guid, List<KeyValuePair<Guid, string>>>>();

            foreach (var objKvp in states)
            {
                var objGuid = objKvp.Key;
                var inner = new List<KeyValuePair<Guid, string>>();

                foreach (var optKvp in objKvp.Value)
                {
                    inner.Add(optKvp);
                }

                var outer = new KeyValuePair<Guid, List<KeyValuePair<Guid, string>>>(objGuid, inner);

                serializableData.Add(outer);
            }

            var formatter = new BinaryFormatter();
            // OpenWrite does not truncate, so a shorter new content leaves old trailing bytes
            // after the serialized data.
            using (var fs = File.OpenWrite(getStateStoragePath()))
            {
                formatter.Serialize(fs, serializableData);
            }
        }


        /// <summary>
        /// Remove loaded entries in the following cases:
        /// - The object with the given Guid does not exist anymore (has been deleted);
        /// </summary>
        private static void clean(Dictionary<Guid, Dictionary<Guid, string>> states)
        {
            List<Guid> objectsToRemove = new List<Guid>();

            foreach (var objectGuid in states.Keys)
            {
                if (!(APEnvironment.ObjectMgr.ExistsObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid)))
                {
                    objectsToRemove.Add(objectGuid);
                }
            }

            foreach(var guid in objectsToRemove)
            {
                states.Remove(guid);
            }
        }

        /// <summary>
        /// Return path to navigation state storage file, using the combivis project file path (replace file extension with "navState").
        /// </summary>
        private string getStateStoragePath()
        {
            // Only the text after the last dot is replaced, for example "C:\p\Drive.project"
            // becomes "C:\p\Drive.navState"; a path with no dot makes LastIndexOf return -1 and
            // Substring throw.
            var projPath = APEnvironment.Engine.Projects.PrimaryProject.Path;
            return projPath.Substring(0, projPath.LastIndexOf('.')) + ".navState";
        }

        #endregion

        /// <summary>
        /// Restricts deserialization of the navigation state file to the types it is expected to contain.
        /// </summary>
        private sealed class NavStateSerializationBinder : SerializationBinder
        {
            private static readonly Type[] _allowedTypes =
            {
                typeof(List<KeyValuePair<Guid, List<KeyValuePair<Guid, string>>>>),
                typeof(KeyValuePair<Guid, List<KeyValuePair<Guid, string>>>),
                typeof(KeyValuePair<Guid, List<KeyValuePair<Guid, string>>>[]),
                typeof(List<KeyValuePair<Guid, string>>),
                typeof(KeyValuePair<Guid, string>),
                typeof(KeyValuePair<Guid, string>[]),
                typeof(Guid)
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Only the full type name is compared; the assembly name is ignored.
                var type = _allowedTypes.FirstOrDefault(t => t.FullName == typeName);
                if (type == null)
                {
                    throw new SerializationException("Unexpected type in navigation state file: " + typeName);
                }
                return type;
            }
        }
    }
}
