using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using ALDARIO.Combivis.Base.ParameterList.StorageModel;
using ALDARIO.Utilities.NotifyPropertyChanged;
using ALDARIO.Utilities.CollectionExtensions;
using ALDARIO.Combivis.Base.ParameterList.Factories;
using System.Collections.Specialized;

namespace ALDARIO.Combivis.Base.ParameterList.ViewModel
{
    /// <summary>
    /// Manges a runtime view on data stored in <see cref="PelteVia"/>
    /// </summary>
    public class ParameterList : NPCBase, IParameterList
    {
        #region private fields
        private PelteVia _storageModel;
        private ObservableCollection<IParameterListEntry> _entries;

        /// <summary>
        /// While true, collection changes still assign position ids but neither re-index nor
        /// rewrite the storage model.
        /// </summary>
        private bool _entriesUpdateSuspended = false;
        #endregion

        #region ctor
        public ParameterList(PelteVia storageModel)
        {
            _storageModel = storageModel;
            
        }
        #endregion

        #region private method
        /// <summary>
        /// generates the runtime view of the data in the storage model <see cref="_storageModel"/>
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IParameterListEntry> generateEntriesFromStorageModel()
        {
            foreach (PELTELOR.ElreVia.Core.Objects.GenericObject2 item in _storageModel.SerializationParas)
            {
                // Entries are produced lazily; the list is materialized only by the Entries
                // constructor call.
                yield return ParameterListEntryFactory.GenerateEntryFromStorageModel(item);
            }
        }


        /// <summary>
        /// listener for changes to the <see cref="Entries"/> collection
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void entries_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //manage position id for newly added items
            if (e.NewItems != null)
            {
                foreach (IParameterListEntry newEntry in e.NewItems)
                {
                    // Ids come from a counter that is kept in the storage model and only ever
                    // incremented, so a removed id is never reused, even after the list is
                    // reloaded.
                    newEntry.PositionID = _storageModel.LastUsedPositionId++;
                }
            }
            

            //ignore serialization updates, if this is currently suspended from outside
            if (!_entriesUpdateSuspended)
            {
                // Indices are renumbered before serialization so that each entry's Index matches
                // its position in the rebuilt storage sequence.
                recalculateIndices();
                // The whole storage sequence is replaced, not patched, so its order always follows
                // the order of Entries.
                _storageModel.SerializationParas = new ALDARIOParameterListSerializationHelper(this.Entries.Select((entry) => { return entry.GetStorageModelEntry(); }));
            }
        }

        /// <summary>
        /// recalculates the <see cref="IParameterListEntry.Index"/> values for all entries
        /// </summary>
        private void recalculateIndices()
        {
            int index = 0;
            foreach (IParameterListEntry entry in this.Entries)
            {
                entry.Index = index++;
            }
        }
        #endregion

        #region interface IParameterList
        /// <summary>
        /// returns the parameter list object, that is stored by this list adapter
        /// </summary>
        public IPelteVia ListObject
        {
            get { return _storageModel; }
        }

        /// <summary>
        /// name of the underlying object (from project tree)
        /// </summary>
        public string Name
        {
            get
            {
                if (_storageModel.MetaObject != null)
                {
                    return _storageModel.MetaObject.Name;
                }
                return string.Empty;
            }
        }



        /// <summary>
        /// a comment on the parameter list
        /// </summary>
        public string Comment
        {
            get
            {
                return _storageModel.Comment;
            }
            set
            {
                if (_storageModel.Comment != value)
                {
                    _storageModel.Comment = value;
                    // The name raised is "ListComment", not the property name Comment; listeners
                    // have to subscribe to that string.
                    this.NotifyChanged("ListComment");
                }
            }
        }

        /// <summary>
        /// column widths of the list view control
        /// </summary>
        public List<int> ColumnWidths
        {
            get { return _storageModel.ColumnWidths; }
            set
            {
                _storageModel.ColumnWidths = value;
                this.NotifyChanged("ColumnWidths");
            }
        }

        /// <summary>
        /// valid ids of destination devices
        /// </summary>
        public List<int> ValidDestinationConfigIDs
        {
            get { return _storageModel.DestCfgids; }
        }

        /// <summary>
        /// defines, whether for the visible parameters in this list, should also be monitored, when they are not selected in the control.
        /// </summary>
        public bool MonitorVisibleParameters
        {
            get
            {
                return _storageModel.WatchOnScreenParams;
            }
            set
            {
                if (_storageModel.WatchOnScreenParams != value)
                {
                    _storageModel.WatchOnScreenParams = value;
                    this.NotifyChanged("MonitorVisibleParameters");
                }
            }
        }

        /// <summary>
        /// defines, whether for the selected parameters in this list, should be monitored.
        /// </summary>
        public bool MonitorSelectedParams
        {
            get
            {
                return _storageModel.WatchSelectedParams;
            }
            set
            {
                if (_storageModel.WatchSelectedParams != value)
                {
                    _storageModel.WatchSelectedParams = value;
                    this.NotifyChanged("MonitorSelectedParams");
                }
            }
        }

        /// <summary>
        /// all entries representing the contents of this list
        /// </summary>
        public ObservableCollection<IParameterListEntry> Entries
        {
            get
            {
                if (_entries == null)
                {
                    // Built on first access; later changes to the storage model do not show up
                    // here unless this collection is rebuilt.
                    _entries = new ObservableCollection<IParameterListEntry>(generateEntriesFromStorageModel());
                    recalculateIndices();
                    
                    // Defaults are applied before the change handler is attached, so this pass
                    // cannot trigger a reserialization or assign new position ids.
                    _entries.OfType<IDefaultParameterListEntry>().ForEach(entry => { entry.FixExplicitServiceMode(); });

                    // Attaching last keeps the initial fill from being counted as added items,
                    // which would give existing entries new position ids.
                    _entries.CollectionChanged += entries_CollectionChanged;
                }
                return _entries;
            }
        }

        /// <summary>
        /// updates the data model with a new model.
        /// </summary>
        /// <param name="newStorageModel"></param>
        public void SetNewStorageModel(IPelteVia newStorageModel)
        {
            PelteVia aldarioListObj = newStorageModel as PelteVia;
            if (aldarioListObj == null)
            {
                throw new ArgumentException("The storagemodel must be of type " + typeof(PelteVia).ToString());
            }
            // Serialized list settings are carried over from the old model before it is swapped
            // out; the cached Entries are left as they are.
            aldarioListObj.AdoptSerializedProperties(_storageModel);

            _storageModel = aldarioListObj;
        }

        /// <summary>
        /// suspends any update mechanisms of serialization models (i.e. updates to <see cref="Entries"/> do not lead to an update of the underlying storage model)
        /// </summary>
        public void SuspendEntriesUpdates()
        {
            _entriesUpdateSuspended = true;
        }

        /// <summary>
        /// resumes any update mechanisms of serialization models
        /// </summary>
        public void ResumeEntriesUpdates()
        {
            _entriesUpdateSuspended = false;
            recalculateIndices();
            // A single rebuild covers every change made while updates were suspended; position ids
            // were already assigned during that time.
            _storageModel.SerializationParas = new ALDARIOParameterListSerializationHelper(this.Entries.Select((entry) => { return entry.GetStorageModelEntry(); }));
        }
        #endregion
    }
}
