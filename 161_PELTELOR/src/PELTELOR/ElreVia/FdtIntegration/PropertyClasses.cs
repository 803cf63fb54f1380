using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using System.Collections;

namespace PELTELOR.ElreVia.FdtIntegration
{
    #region General Fdt Import Export ElreVia object
    /// <summary>
    /// Represents the DTM import export object in the top node
    /// </summary>
    [TypeGuidAttribute("{AD98A6E1-ABB0-4179-94AB-876253F660FF}")]
    [StorageVersion("3.5.7.0")]
    public class FdtImportExportProperty2 : GenericObject2, IObjectProperty, ICloneable, IComparable, IDtmImportExportProperty
    {
        /// <summary>
        /// Creates a new FdtObjectProperty instance
        /// </summary>
        public FdtImportExportProperty2()
            : base()
        {
        }

        /// <summary>
        /// Creates a new FdtObjectProperty instance
        /// </summary>
        public FdtImportExportProperty2(string stDtmExportData, string stDtmType)
            : base()
        {
            // The export data and the DTM type are stored as given. Null values are not replaced
            // by the empty defaults.
            this._stDtmImportExportData = stDtmExportData;
            this._stDtmType = stDtmType;
        }

        /// <summary>
        /// Gets the dtm import export data
        /// </summary>
        public string DtmImportExportData
        {
            get
            {
                return _stDtmImportExportData;
            }
            set
            {
                _stDtmImportExportData = value;
            }
        }

        #region IDtmImportExportPropertyMembers

        /// <summary>
        /// Gets or sets the dtm type
        /// </summary>
        public string DtmTypeString
        {
            get
            {
                return _stDtmType;
            }
            set
            {
                _stDtmType = value;
            }
        }
        #endregion

        /// <summary>
        /// StorageDefaultValue("") supplies the empty string when the stored value is missing.
        /// </summary>
        [DefaultSerialization("DtmImportExportXml"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue("")]
        private string _stDtmImportExportData = String.Empty;

        [DefaultSerialization("DtmImportExportType"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue("")]
        private string _stDtmType = String.Empty;
    }
    #endregion

    # region General Fdt ElreVia object
    /// <summary>
    /// Represents the fdt specific object container within the ElreVia meta environment
    /// </summary>
    [TypeGuidAttribute("{5622B487-EBA4-4398-92FE-EED5D1070805}")]
    [StorageVersion("3.5.7.0")]
    public class FdtObjectProperty2 : GenericObject2, IDtmObjectProperty, IEngineeringDataObjectProperty, IObjectProperty, ICloneable, IComparable
    {
        /// <summary>
        /// Creates a new FdtObjectProperty instance
        /// </summary>
        public FdtObjectProperty2() : base()
        {
        }

        /// <summary>
        /// Creates a new FdtObjectProperty instance
        /// </summary>
        public FdtObjectProperty2(string stDtmID, byte[] engineeringData, string stProgID, Guid parentDtmGuid, string stProjectID)
            : base()
        {
            // Constructor arguments are stored as given, including null engineering data.
            // InstanceData stays null until it is assigned.
            this._stDtmID = stDtmID;
            this._stProgID = stProgID;
            this._parentDtmGuid = parentDtmGuid;
            this._stProjectID = stProjectID;
            this._engineeringData = engineeringData;
        }


        /// <summary>
        /// Gets the instance database ot this device
        /// </summary>
        public FdtInstanceData2 InstanceData
        {
            get
            {
                return _instanceData;
            }
            set
            {
                _instanceData = value;
            }
        }

        /// <summary>
        /// Gets or sets the fdt device instance id 
        /// </summary>
        public string DtmID
        {
            get
            {
                return _stDtmID;
            }
            set
            {
                _stDtmID = value;
            }
        }

        /// <summary>
        /// Gets or sets the engineering data
        /// </summary>
        public byte[] EngineeringData
        {
            get
            {
                return _engineeringData;
            }
            set
            {
                _engineeringData = value;
            }
        }

        /// <summary>
        /// Gets or sets the fdt device prog id
        /// </summary>
        public string ProgID
        {
            get
            {
                return _stProgID;
            }
            set
            {
                _stProgID = value;
            }
        }

        /// <summary>
        /// Gets or sets the parent guid for this device
        /// </summary>
        public Guid ParentDtmGuid
        {
            get
            {
                return _parentDtmGuid;
            }
            set
            {
                _parentDtmGuid = value;
            }
        }

        /// <summary>
        /// Gets or sets the project id for the Fdt meta object
        /// </summary>
        public string ProjectID
        {
            get
            {
                return _stProjectID;
            }
            set
            {
                _stProjectID = value;
            }
        }

        [DefaultSerialization("ParentDtmGuid"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication)]
        private Guid _parentDtmGuid;

        /// <summary>
        /// A missing stored value loads as null, so readers must handle absent engineering data.
        /// </summary>
        [DefaultSerialization("EngineeringData"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private byte[] _engineeringData;

        /// <summary>
        /// Null when no instance data was ever assigned. The records are rebuilt separately through
        /// UpdateInstanceRecordsAfterLoading.
        /// </summary>
        [DefaultSerialization("InstanceData"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private FdtInstanceData2 _instanceData;

        [DefaultSerialization("DtmId"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue("")]
        private string _stDtmID = String.Empty;

        [DefaultSerialization("ProgId"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue("")]
        private string _stProgID = String.Empty;

        [DefaultSerialization("ProjectId"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue("")]
        private string _stProjectID = String.Empty;
    }
    # endregion

    # region Dtm Data Holder ElreVia object
    /// <summary>
    /// Represents the data property of a fdt data coming from a DTM
    /// </summary>
    [TypeGuidAttribute("{C89878B8-B549-4A28-9D4F-4DB3412455EC}")]
    [StorageVersion("3.5.7.0")]
    public class FdtDataProperty2 : GenericObject2, IObjectProperty, ICloneable, IComparable, IDtmDataProperty
    {
        /// <summary>
        /// Creates a new FdtObjectProperty instance
        /// </summary>
        public FdtDataProperty2()
            : base()
        {
        }

        /// <summary>
        /// Creates a new FdtObjectProperty instance
        /// </summary>
        public FdtDataProperty2(byte[] byDtmData)
            : base()
        {
            // The array is kept by reference, not copied.
            this._byDtmData = byDtmData;
        }

        /// <summary>
        /// Gets or sets the DTM data
        /// </summary>
        public byte[] DtmData
        {
            get
            {
                return _byDtmData;
            }
            set
            {
                _byDtmData = value;
            }
        }

        /// <summary>
        /// Field to contain the Dtm data
        /// </summary>
        [DefaultSerialization("DtmData"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private byte[] _byDtmData;
    }
    #endregion

    # region FDT project data holder object
    /// <summary>
    /// Represents a singleton property containing the data comming from Projects called by
    /// SaveProjectData and LoadProject
    /// </summary>
    [TypeGuidAttribute("{A43A3990-6B91-43B3-BFA6-7DD96EE17C03}")]
    [StorageVersion("3.5.7.0")]
    public class FdtProjectDataProperty2 : GenericObject2, IObjectProperty, ICloneable, IComparable, IDtmProjectDataProperty
    {
        /// <summary>
        /// Creates a new FdtProjectData instance
        /// </summary>
        public FdtProjectDataProperty2()
            : base()
        {
        }

        /// <summary>
        /// Creates a new FdtProjectData instance with project data
        /// </summary>
        /// <param name="byProjectData"></param>
        public FdtProjectDataProperty2(byte[] byProjectData)
            : base()
        {
            // The array is kept by reference, not copied.
            this._byProjectData = byProjectData;
        }

        /// <summary>
        /// Gets or sets the byte array containing the Dtm Project Data
        /// </summary>
        public byte[] ProjectData
        {
            get
            {
                return _byProjectData;
            }
            set
            {
                _byProjectData = value;
            }
        }

        [DefaultSerialization("DtmProjectData"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private byte[] _byProjectData;
    }
    #endregion

    #region FDT Project Topology Object
    /// <summary>
    /// Represents the project topology shared storage from 2nd version on
    /// Belongs to the Frame Project which contains the FDT's root object
    /// </summary>
    [TypeGuidAttribute("{394A3E1B-743F-4F4B-9CD2-1C9DA62BE63A}")]
    [StorageVersion("3.5.7.0")]
    public class FdtProjectTopologyProperty2 : GenericObject2, IObjectProperty, ICloneable, IComparable, IDictionary
    {
        /// <summary>
        /// Creates a new FdtProjectTopologyProperty instance
        /// </summary>
        public FdtProjectTopologyProperty2()
            : base()
        {
        }

        /// <summary>
        /// Creates a new FdtProjectTopologyProperty instance
        /// </summary>
        /// <param name="stTopLevelObjectGuid" >The guid of the dtm which holds the communication dtm</param>
        /// <param name="stDeviceObjectGuid" >The guid of the device object instance</param>
        /// <param name="stDtmID" >The id of the device</param>
        /// <param name="engineeringData" >The engineering data of the device instance</param>
        public FdtProjectTopologyProperty2(string stTopLevelObjectGuid, string stDeviceObjectGuid, string stDtmID, byte[] engineeringData)
            : base()
        {
            // Builds the same "<top level>.<device guid>.<dtm id>" key form that the topology
            // record uses for lookups, for example "P1.G.N".
            this._dictProjectTopology.Add(stTopLevelObjectGuid + "." + stDeviceObjectGuid + "." + stDtmID, engineeringData);
        }

        /// <summary>
        /// Gets or sets the Hashlist with the project topology
        /// </summary>
        public Dictionary<string, byte[]> ProjectTopologyDictionary
        {
            get
            {
                return _dictProjectTopology;
            }
        }

        #region IDictionary Members

        /// <summary>
        /// Adds a new entry to the Hashtable
        /// </summary>
        /// <param name="key">Key of new entry</param>
        /// <param name="value">Value of new entry</param>
        public void Add(object key, object value)
        {
            // Entries that are not a string key with a byte[] value are ignored silently instead
            // of rejected. A duplicate string key throws from the dictionary.
            if (key is string && value is byte[])
            {
                _dictProjectTopology.Add((string)key, (byte[])value);
            }
        }

        /// <summary>
        /// Clears all entries.
        /// </summary>
        public void Clear()
        {
            _dictProjectTopology.Clear();
        }

        /// <summary>
        /// Determines whether the Hashtable contains a specific key
        /// </summary>
        /// <param name="key">Key to search for</param>
        /// <returns>True if key was found, otherwise false</returns>
        public bool Contains(object key)
        {
            // Keys that are not strings are never contained.
            if (key is string)
            {
                return _dictProjectTopology.ContainsKey((string)key);
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the enumerator for this Hashtable
        /// </summary>
        /// <returns>The enumerator instance for the Hashtable</returns>
        public IDictionaryEnumerator GetEnumerator()
        {
            return new ProjectTopologyEnumerator(_dictProjectTopology);
        }

        /// <summary>
        /// Indicates whether this instance is a fixed size
        /// </summary>
        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Indicates whether this instance is read only
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the key collection for this list
        /// </summary>
        public ICollection Keys
        {
            get
            {
                return _dictProjectTopology.Keys;
            }
        }

        /// <summary>
        /// Removes a keydata pair with the key from this Hashtable
        /// </summary>
        /// <param name="key">The key of the data pair</param>
        public void Remove(object key)
        {
            // Removing an absent key or a key that is not a string is a no-op.
            if (key is string && _dictProjectTopology.ContainsKey((string)key))
            {
                _dictProjectTopology.Remove((string)key);
            }
        }

        /// <summary>
        /// Gets the value collection for this list
        /// </summary>
        public ICollection Values
        {
            get
            {
                return _dictProjectTopology.Values;
            }
        }

        /// <summary>
        /// Gets the engineering byte array for the specified key
        /// </summary>
        public object this[object key]
        {
            get
            {
                byte[] engineeringData;
                // A missing key or a key that is not a string yields null instead of throwing.
                if (key is string && _dictProjectTopology.TryGetValue((string)key, out engineeringData))
                {
                    return engineeringData;
                }
                return null;
            }
            set
            {
                // An existing key is overwritten with the new value.
                if (key is string)
                {
                    if (_dictProjectTopology.ContainsKey((string)key))
                    {
                        _dictProjectTopology[(string)key] = (byte[])value;
                        return;
                    }
                    // A value that is not null and not byte[] makes this cast throw.
                    _dictProjectTopology.Add((string)key, (byte[])value);
                }
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies the contents info an already existing array at a given index
        /// </summary>
        /// <param name="array">Prepared array</param>
        /// <param name="index">Destination index in array</param>
        public void CopyTo(Array array, int index)
        {
            // Each entry is written as a DictionaryEntry starting at index. The array must have
            // room for Count elements from there.
            foreach (KeyValuePair<string, byte[]> objEntry in _dictProjectTopology)
            {
                array.SetValue(new DictionaryEntry(objEntry.Key, objEntry.Value), index++);
            }
        }

        /// <summary>
        /// Returns the count of entries in this Hashtable
        /// </summary>
        public int Count
        {
            get
            {
                return _dictProjectTopology.Count;
            }
        }

        /// <summary>
        /// Indicates whether this instance is synchronized
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns an object which can be used to synchronize this instance
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns the enumerator for this Hashtable
        /// </summary>
        /// <returns>The enumerator instance for the Hashtable</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ProjectTopologyEnumerator(_dictProjectTopology);
        }

        #endregion

        /// <summary>
        /// The dictionary itself is the persisted content. The IDictionary members above only wrap
        /// it.
        /// </summary>
        [DefaultSerialization("ProjectTopologyDictionary"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication)]
        private Dictionary<string, byte[]> _dictProjectTopology = new Dictionary<string,byte[]>();
    }

    /// <summary>
    /// Implements an enumerator for the FdtProjectTopologyObject
    /// </summary>
    class FdtProjectTopologyEnumerator2 : IDictionaryEnumerator
    {
        /// <summary>
        /// Creates a new instance of the ProjectTopologyEnumerator
        /// </summary>
        /// <param name="dict">The dictionary to enumerate</param>
        internal FdtProjectTopologyEnumerator2(IDictionary<string, byte[]> dict)
        {
            // The enumeration reflects the live dictionary, so modifying it during enumeration
            // makes MoveNext throw. The non-generic enumerator gives DictionaryEntry items.
            _enumerator = ((IDictionary)dict).GetEnumerator();
        }


        #region IDictionaryEnumerator Members

        public DictionaryEntry Entry
        {
            get
            {
                return (DictionaryEntry)Current;
            }
        }

        public object Key
        {
            get
            {
                return ((DictionaryEntry)Current).Key;
            }
        }

        public object Value
        {
            get
            {
                return ((DictionaryEntry)Current).Value;
            }
        }

        #endregion

        #region IEnumerator Members

        public object Current
        {
            get
            {
                return _enumerator.Current;
            }
        }

        public bool MoveNext()
        {
            return _enumerator.MoveNext();
        }

        public void Reset()
        {
            _enumerator.Reset();
        }

        #endregion
        
        // instance member variables
        IEnumerator _enumerator;
    }
    #endregion

    # region Topology Object Property
    /// <summary>
    /// represents the project topology information 
    /// for devices with FDT DD browse content
    /// </summary>
    [TypeGuidAttribute("{1FB57EE3-8601-4F6D-8694-5944FDB78FB1}")]
    [StorageVersion("3.5.7.0")]
    public class FdtTopologyObjectProperty2 : GenericObject2, IEngineeringDataObjectProperty
    {
        /// <summary>
        /// Creates a new FdtTopologyObjectProperty instance
        /// </summary>
        public FdtTopologyObjectProperty2()
            : base()
        {
        }

        /// <summary>
        /// Creates a new FdtTopologyObjectProperty instance
        /// </summary>
        public FdtTopologyObjectProperty2(string stDtmId, byte[] engineeringData)
            : base()
        {
            // The DTM id can only be set here. The property exposes no setter for it.
            this._stDtmId = stDtmId;
            this._engineeringData = engineeringData;
        }

        /// <summary>
        /// Gets the associated dtm id
        /// </summary>
        public string DtmId
        {
            get
            {
                return _stDtmId;
            }
        }

        /// <summary>
        /// Gets or sets the persisted engineering data of the
        /// associated dtm
        /// </summary>
        public byte[] EngineeringData
        {
            get
            {
                return _engineeringData;
            }
            set
            {
                _engineeringData = value;
            }
        }

        [DefaultSerialization("EngineeringData"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private byte[] _engineeringData;

        [DefaultSerialization("DtmId"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue("")]
        private string _stDtmId = String.Empty;
    }
    #endregion

    #region FDT Instance Data
    /// <summary>
    /// Represents the instance data of a DTM. The instance data consists of a global GUID stored together
    /// with a streamable container. Additional information to the instance data so arbitrary GUIDs and 
    /// descriptions can be stored. The Host expects the Fdt 2.0 XML Schema for the instancedata.
    /// </summary>
    [TypeGuidAttribute("{93C074B3-AAA6-46BE-B87C-DCF97F9F4837}")]
    [StorageVersion("3.5.7.0")]
    public class FdtInstanceData2 : GenericObject2, IDTMInstanceData, IDBRecord2
    {
        private bool _bIsSaveNeeded = false;
        /// <summary>
        /// This is the live working set. It is not serialized directly and is mirrored to the
        /// arrays below before saving.
        /// </summary>
        private IList<FdtInstanceDataRecord2> _instanceRecords = new List<FdtInstanceDataRecord2>();

        /// <summary>
        /// Creates a new FdtInstanceData instance
        /// </summary>
        public FdtInstanceData2() : base()
        {
        }

        /// <summary>
        /// Must run before the object is serialized. Only the parallel arrays _keys, _descriptors
        /// and _bytes are persisted; the live record list is not.
        /// </summary>
        internal void UpdateInstanceRecordsPriorToSaving()
        {
            // An empty or missing list stores null arrays instead of zero-length ones. The loader
            // then finds nothing to rebuild.
            if (_instanceRecords != null && _instanceRecords.Count > 0)
            {
                _keys = new string[_instanceRecords.Count];
                _descriptors = new string[_instanceRecords.Count];
                _bytes = new byte[_instanceRecords.Count][];

                // Index i of all three arrays describes the same record, so the arrays must always
                // have equal length and matching order.
                for (int i=0; i<_instanceRecords.Count; i++)
                {

                    _keys[i] = _instanceRecords[i].Key;
                    _descriptors[i] = _instanceRecords[i].Descriptor;
                    _bytes[i] = _instanceRecords[i].ReadData();
                }
            }
            else
            {
                _keys = null;
                _descriptors = null;
                _bytes = null;
            }
        }

        /// <summary>
        /// Rebuilds the live record list from the persisted arrays of the stored object's instance
        /// data. It does nothing if the object does not exist or records are already present.
        /// </summary>
        internal void UpdateInstanceRecordsAfterLoading(int nProjectHandle, Guid objectGuid)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
            {
                FdtObjectProperty2 objProp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle,
                    objectGuid).GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
                // The Count == 0 check stops a second call from duplicating records that are
                // already loaded.
                if (_instanceRecords.Count == 0 && objProp != null && objProp.InstanceData != null &&
                    objProp.InstanceData._descriptors != null && objProp.InstanceData._keys != null && objProp.InstanceData._bytes != null)
                {
                    // The loop uses the descriptor array's length and assumes _keys and _bytes are
                    // at least as long.
                    for (int i = 0; i < objProp.InstanceData._descriptors.Length; i++)
                    {
                        // Records rebuilt here start with IsSaveNeeded false, so loading alone
                        // does not mark the data dirty.
                        FdtInstanceDataRecord2 instanceRecord = new FdtInstanceDataRecord2(objProp.InstanceData._keys[i], objProp.InstanceData._descriptors[i], objProp.InstanceData._bytes[i]);
                        {
                            _instanceRecords.Add(instanceRecord);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the save state of the data instance container.
        /// </summary>
        public bool IsSaveNeeded
        {
            get
            {
                // The flag is sticky: once any record reports a pending save, the container flag
                // is set and stays set until it is assigned false.
                if (_bIsSaveNeeded)
                {
                    return true;
                }

                if (_instanceRecords != null)
                {
                    foreach (FdtInstanceDataRecord2 record in _instanceRecords)
                    {
                        if (record.IsSaveNeeded)
                        {
                            _bIsSaveNeeded = true;
                            return true;
                        }
                    }
                }
                return false;

            }
            set
            {
                // Assigning the flag also propagates it to every record, so clearing it after a
                // save resets the whole container.
                _bIsSaveNeeded = value;
                if (_instanceRecords != null)
                {
                    foreach (FdtInstanceDataRecord2 record in _instanceRecords)
                    {
                        record.IsSaveNeeded = value;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new data container with a specified key and returns an instance of the
        /// newly created data container.
        /// </summary>
        /// <param name="stKey">Key of the container.</param>
        /// <returns>An instance of the created container, else null.</returns>
        public IDTMInstanceDataRecord AddRecord(string stKey)
        {
            FdtInstanceDataRecord2 instData = null;
            // Null or empty keys are rejected with a null return and no dirty mark. Duplicate keys
            // are not checked, and a second record with the same key is added.
            if (!String.IsNullOrEmpty(stKey))
            {
                _bIsSaveNeeded = true;
                instData = new FdtInstanceDataRecord2(stKey);
                _instanceRecords.Add(instData);
            }
            return instData;
        }

        /// <summary>
        /// Returns the count of available data containers
        /// </summary>
        /// <returns>Count of available InstanceDataContainer.</returns>
        public int Count()
        {
            if (_instanceRecords != null)
            {
                return _instanceRecords.Count;
            }
            else
            {
                return 0;
            }
            
        }

        /// <summary>
        /// Gets or sets the FormatId of the engineering container format.
        /// </summary>
        public Guid FormatId
        {
            get
            {
                Guid formatId;
                // A stored id that is empty or not a valid GUID reads back as Guid.Empty.
                if (Guid.TryParse(_stFormatId, out formatId))
                {
                    return formatId;
                }
                return Guid.Empty;
            }
            set
            {
                // Stored as text, so Guid.Empty round-trips as the all-zero GUID string.
                _stFormatId = value.ToString();
            }
        }

        /// <summary>
        /// Removes a specified Container. If there is no such container nothing happens.
        /// </summary>
        /// <param name="stKey">Key of the container.</param>
        public void RemoveRecord(string stKey)
        {
            // Only the first record with a matching key is removed. Later duplicates stay.
            for (int i = 0; i < _instanceRecords.Count; i++)
            {
                if (_instanceRecords[i].Key == stKey)
                {
                    _bIsSaveNeeded = true;
                    _instanceRecords.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Gets the data container located at the specified index.
        /// </summary>
        public IDTMInstanceDataRecord this[int nIndex]
        {
            get
            {
                // Indexing outside 0..Count-1 throws from the underlying list.
                return _instanceRecords[nIndex];
            }
        }

        /// <summary>
        /// Gets the data container with the specified key.
        /// </summary>
        public IDTMInstanceDataRecord this[string stKey]
        {
            get
            {
                // A linear search returns the first record with the key, or null. Duplicates after
                // it cannot be reached by key.
                for (int i = 0; i < _instanceRecords.Count; i++)
                {
                    if (_instanceRecords[i].Key == stKey)
                    {
                        return _instanceRecords[i];
                    }
                }
                return null;
            }
        }
        #region IDBRecord Member

        /// <summary>
        /// Gets the events source for record changes.
        /// </summary>
        public DBRecordEvents2 Events
        {
            get
            {
                return _dbRecordEvents;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the database record is locked or not.
        /// </summary>
        public bool IsLocked
        {
            get { return _bIsLocked; }
        }

        /// <summary>
        /// Locks the database record for exclusive access.
        /// </summary>
        /// <param name="userInformation">The user information object.</param>
        /// <param name="lockedByUser">If the lock failed this returns the owner
        /// of the lock if possible.</param>
        /// <returns>True if the lock succeeded otherwise false.</returns>
        public bool Lock(UserInformation userInformation, out UserInformation lockedByUser)
        {
            // Locking always succeeds and never reports another owner. The user is kept for
            // DataChanged events.
            _bIsLocked = true;
            lockedByUser = null;
            _userInformation = userInformation;
            return true;
        }
        /// <summary>
        /// Trigger the DataChanged event
        /// </summary>
        public void TriggerDataChangedEvent(string changedData, string changeInfo)
        {
            _dbRecordEvents.OnDataChanged(this, _userInformation, changedData, changeInfo);
        }

        /// <summary>
        /// Unlocks the database record.
        /// </summary>
        public void Unlock()
        {
            _bIsLocked = false;
        }

        #endregion

        /// <summary>
        /// The three array fields below are the persisted form of the records. They are filled by
        /// UpdateInstanceRecordsPriorToSaving and read back by UpdateInstanceRecordsAfterLoading.
        /// </summary>
        [DefaultSerialization("DtmInstanceDataRecordDescription"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private string[] _descriptors;

        [DefaultSerialization("DtmInstanceDataRecordKey"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private string[] _keys;

        [DefaultSerialization("DtmInstanceDataRecordData"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue(null)]
        private byte[][] _bytes;
        /// <summary>
        /// The lock state, the user and the events object are not serialized and start fresh after
        /// loading.
        /// </summary>
        private bool _bIsLocked = false;
        private UserInformation _userInformation;

        [DefaultSerialization("DtmInstanceDataFormatID"), StorageVersion("3.5.7.0"), DefaultDuplication(DuplicationMethod.StaticDuplication), StorageDefaultValue("")]
        private string _stFormatId = String.Empty;

        private DBRecordEvents2 _dbRecordEvents = new DBRecordEvents2();
    }
    #endregion

    #region FdtInstanceDataRecord implementation
    /// <summary>
    /// The instance data record is required for IInstanceDataContainer, because it
    /// only simply store arbitrary data objects and returns them back without knowing
    /// anything about the structure of the contained information.
    /// </summary>
    public class FdtInstanceDataRecord2 : IDTMInstanceDataRecord
    {
        /// <summary>
        /// Gets the save information of the instance data record.
        /// </summary>
        public bool IsSaveNeeded
        {
            get
            {
                return _bIsSaveNeeded;
            }
            set
            {
                _bIsSaveNeeded = value;
            }
        }

        /// <summary>
        /// Creates a new InstanceDataRecord instance
        /// </summary>
        /// <param name="stKey">The unique key that is used to differentiate between different data ranges.</param>
        public FdtInstanceDataRecord2(string stKey)
        {
            // A record created by key alone starts with a null data array and an empty descriptor.
            _stKey = stKey;
        }

        /// <summary>
        /// Creates a new instance data record with stored content.
        /// </summary>
        /// <param name="stKey">The unique key that is used to differentiate between different data ranges.</param>
        /// <param name="stDescriptor">The stored descriptor.</param>
        /// <param name="byData">The engineering data.</param>
        public FdtInstanceDataRecord2(string stKey, string stDescriptor, byte[] byData)
        {
            _stKey = stKey;
            _stDescriptor = stDescriptor;
            _byData = byData;
        } 

        #region IInstanceDataRecord Members
        /// <summary>
        /// Gets a string describing the consisting data.
        /// </summary>
        public string Descriptor
        {
            get
            {
                return _stDescriptor;
            }
            set
            {
                _stDescriptor = value;
            }
        }

        /// <summary>
        /// Gets a unique key that is part of the interface definitions
        /// </summary>
        public string Key
        {
            get
            {
                return _stKey;
            }
        }

        /// <summary>
        /// Gets the contained data as a byte array.
        /// </summary>
        /// <returns>Byte array if set, otherwise null.</returns>
        public byte[] ReadData()
        {
            // The stored array is returned as is, so callers share it with the record.
            return _byData;
        }

        /// <summary>
        /// Stores the engineering information as byte[].
        /// </summary>
        /// <param name="data">Engineer data as byte[].</param>
        public void WriteData(byte[] data)
        {
            // The array is kept by reference and IsSaveNeeded is not set here. Callers must mark
            // the record dirty themselves.
            _byData = data;
        }

        /// <summary>
        /// Implements the Equals method for this object type
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>True if the given object is equal to this object, otherwise fals</returns>
        public override bool Equals(object obj)
        {
            // A record equals only a string equal to its key. Another record object, even with the
            // same key, is never equal.
            if (obj is string && (string)obj == _stKey)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a valid hash code for this object type
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // A null key makes this throw.
            return _stKey.GetHashCode();
        }
        #endregion

        private byte[] _byData;
        private string _stDescriptor = String.Empty;
        private string _stKey = String.Empty;
        private bool _bIsSaveNeeded = false;
    }
    #endregion
}
