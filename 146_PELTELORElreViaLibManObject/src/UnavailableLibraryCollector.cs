/*
 * Works out which required libraries of the primary project fail to load, and rewrites the
 * library-manager message category from that result. UpdateLibManObjectMessageCategory is meant to
 * be called repeatedly, and each call advances a small state machine by one step. It waits until
 * every project that provides a language model has finished loading, then takes a snapshot of all
 * library-manager objects and one resolution context. It then tries to load one library item per
 * call and finally compares the result with the previous run. Reset restarts the cycle but keeps
 * the previous result for that comparison.
 */
namespace PELTELOR.ElreVia.LibManObject
{
	using System;
    using System.Linq;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

    internal class UnavailableLibraryCollector
    {
        private enum State
        {
            WaitForAllProjectsToLoad,
            CollectListOfAllLibs,
            CheckLibsInList,
            OutputMessages,
            Done,
        }

        /// <summary>
        /// After Done, no further work happens until Reset moves the state back to the start.
        /// </summary>
        private State _state = State.WaitForAllProjectsToLoad;

        #region temp (new) values
        /// <summary>
        /// The scan cursor: the snapshot of library managers, the manager being scanned, and the
        /// items of that manager. _lmoIdx and _lmiIdx point to the next entry to take.
        /// </summary>
        private ILibraryResolutionContext _ctx;
        private ILibManObject[] _libManObjects;
        private ILibManObject _libManObject;
        private int _lmoIdx;
        private ILibManItem5[] _libManItems;
        private int _lmiIdx;
        #endregion

        #region processed (old) values
        /// <summary>
        /// This holds the set reported at the last message output. It is compared with the current
        /// set so that unchanged results do not rewrite the messages.
        /// </summary>
        private LHashSet<UnavailableLibrary> _previouslyUnavailableLibraries = new LHashSet<UnavailableLibrary>();
        private LHashSet<UnavailableLibrary> _currentlyUnavailableLibraries = new LHashSet<UnavailableLibrary>();
        #endregion


        internal void UpdateLibManObjectMessageCategory()
        {
            // check if project is loaded
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return;

            switch (_state)
            {
                case State.WaitForAllProjectsToLoad:
                    if (AreAllProjectsLoaded())
                    {
                        _state = State.CollectListOfAllLibs;
                    }
                    break;
                case State.CollectListOfAllLibs:
                    {
                        ResetTempData();
                        // GetAllObjects yields GUIDs here. Each one is first turned into a stub,
                        // so only objects whose type is a library manager are actually read.
                        _libManObjects = APEnvironment.ObjectMgr.GetAllObjects(APEnvironment.Engine.Projects.PrimaryProject.Handle)
                            .Select(objectGuid =>
                                APEnvironment.ObjectMgr.GetMetaObjectStub(APEnvironment.Engine.Projects.PrimaryProject.Handle, objectGuid))
                            .Where(mos => typeof(ILibManObject).IsAssignableFrom(mos.ObjectType))
                            .Select(mos => APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid))
                            .Select(mo => mo.Object)
                            .OfType<ILibManObject>()
                            .ToArray();
                        // A single context is shared by every TryLoad call of this scan.
                        _ctx = APEnvironment.LibraryLoader.CreateResolutionContext();
                        // This puts the first library manager into the cursor. If none were found,
                        // _libManObject stays null, and the next step goes straight to message
                        // output.
                        ProgressToNextLibMan();
                        _state = State.CheckLibsInList;
                        break;
                    }
                case State.CheckLibsInList:
                    ProcessOneLib();
                    break;

                case State.OutputMessages:
                    {
                        ResetTempData();
                        // This relies on UnavailableLibrary equality. If the set is unchanged, the
                        // existing messages are left as they are.
                        if (_currentlyUnavailableLibraries.SetEquals(_previouslyUnavailableLibraries))
                        {
                            _state = State.Done;
                        }
                        else
                        {
                            // From here on, both fields refer to the same set object. Reset
                            // therefore replaces the current set with a new one; clearing it
                            // instead would also empty the previous set.
                            _previouslyUnavailableLibraries = _currentlyUnavailableLibraries;
                            APEnvironment.MessageStorage.ClearMessages(LibManObjectMessageCategory.Singleton);
                            foreach (UnavailableLibrary unavailableLibrary in _currentlyUnavailableLibraries)
                            {
                                LibraryLoader.ReportUnavailableLibrary(unavailableLibrary);
                            }
                            _state = State.Done;
                        }

                        break;
                    }
                case State.Done:
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        private void ProcessOneLib()
        {
            // try to get 1 library and process it
            ILibManItem5 libManItem = GetNextLibManItem();
            if (libManItem == null)
            {
                _state = State.OutputMessages;
                return;
            }

            // only one item is processed per call
            // -> processing of the next libMan item or lmo will continue the next round.
            var eLibAttr = ExtendedLibManItemAttributes.CreateFromItem(libManItem);
            // Optional libraries are never tried, so a missing optional library produces no
            // message.
            if (!eLibAttr.Optional)
            {
                Exception ex = libManItem.TryLoad(_ctx);
                if (ex != null)
                {
                    // The project handle, object GUID and item id of the owning library manager
                    // are recorded with the error.
                    var unavailableLib = new UnavailableLibrary(libManItem.Name, ex, _libManObject.MetaObject.ProjectHandle, _libManObject.MetaObject.ObjectGuid, libManItem.Id);
                    _currentlyUnavailableLibraries.Add(unavailableLib);
                }
            }
        }

        /// <summary>
        /// This moves through the library managers, skipping any that have no items, until an item
        /// is found or every manager is used up. For example, with managers holding 0 and 2 items,
        /// the first call returns item 0 of the second manager.
        /// </summary>
        private ILibManItem5 GetNextLibManItem()
        {
            while (_libManObject != null)
            {
                if (_lmiIdx < _libManItems.Length)
                    return _libManItems[_lmiIdx++];
                ProgressToNextLibMan();
            }
            return null;
        }

        /// <summary>
        /// Only projects with the ProvidesLanguageModel attribute are waited for. Other projects
        /// may still be loading.
        /// </summary>
        private static bool AreAllProjectsLoaded()
        {
            foreach(var project in APEnvironment.Engine.Projects.Projects)
            {
                if (project.Attributes.Contains(ProjectAttributes.ProvidesLanguageModel))
                {
                    if (!APEnvironment.ObjectMgr.IsLoadProjectFinished(project.Handle, out _))
                        return false;
                }
            }
            return true;
        }

        private void ProgressToNextLibMan()
        {
            if (_lmoIdx < _libManObjects.Length)
            {
                _libManObject = _libManObjects[_lmoIdx++];
                // Items that do not implement ILibManItem5 are dropped and never checked.
                _libManItems = _libManObject.GetAllLibraries(true).OfType<ILibManItem5>().ToArray();
                _lmiIdx = 0;
            }
            else
            {
                _libManObject = null;
            }
        }

        /// <summary>
        /// _previouslyUnavailableLibraries is kept, so the next output can still skip an unchanged
        /// result.
        /// </summary>
        internal void Reset()
        {
            _state = State.WaitForAllProjectsToLoad;
            _currentlyUnavailableLibraries = new LHashSet<UnavailableLibrary>();
            ResetTempData();
        }

        private void ResetTempData()
        {
            _ctx = null;
            _libManObjects = null;
            _libManObject = null;
            _libManItems = null;
            _lmoIdx = 0;
            _lmiIdx = 0;
        }
    }
}
