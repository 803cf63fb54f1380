using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using _3S.Core;
using PELTELOR.ElreVia.Core.StorageService;
using System.Collections.Generic;
using System.Collections;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// class to find out the parent dtm in a node for the Fdt topology
    /// </summary>
    [TypeGuid("{C2D9095A-7DAA-45c4-A16D-DE27DB9AED5A}")]
    [StorageVersion("3.4.1.0")]
    public class ProjectTopologyProperty : GenericObject2, IDictionary, IObjectProperty
    {
        //Converting the DictionaryEntry data into string representations is done, because the restoring process does not easily accept DictionaryEntry fields.

        /// <summary>
        /// The binary blob data of the Dictionary
        /// </summary>
        [DefaultSerialization("ProjectTopologyDictionary")]
        [StorageVersion("3.4.1.0")]
        [DefaultDuplication(DuplicationMethod.Keep)]
        private Dictionary<string, byte[]> _dictProjectTopology = new Dictionary<string, byte[]>();

        /// <summary>
        /// constructor for serialization
        /// </summary>
        public ProjectTopologyProperty()
        {
        }
        /// <summary>
        /// constructor for the Project topology object properties
        /// </summary>
        /// <param name="stTopLevelObjectGuid">The string representation of the Guid of toplevel object</param>
        /// <param name="stDeviceObjectGuid">The string representation of the Guid of parent device object</param>
        /// <param name="stDtmID">The ID of the DTM</param>
        /// <param name="engineeringData">engineering data of the Dtm</param>
        public ProjectTopologyProperty(string stTopLevelObjectGuid, string stDeviceObjectGuid, string stDtmID, byte[] engineeringData)
        {
            // The key is the three parts joined by dots, for example "A.B.C" from "A", "B" and
            // "C"; because the parts may contain dots themselves, the key cannot be split back
            // reliably.
            _dictProjectTopology.Add(stTopLevelObjectGuid + "." + stDeviceObjectGuid + "." + stDtmID, engineeringData);
        }

        /// <summary>
        /// Dictionary containing all Dtms
        /// </summary>
        public Dictionary<string, byte[]> ProjectTopologyDictionary
        {
            get
            {
                return _dictProjectTopology;
            }
        }

        #region IDictionary implementation
        public void Add(object key, object value)
        {
            // Keys that are not strings and values that are not byte arrays are ignored silently
            // instead of throwing; a duplicate string key still throws from the inner dictionary.
            if (key is string && value is byte[])
            {
                this._dictProjectTopology.Add((string)key, (byte[])value);
            }
        }

        public void Clear()
        {
            this._dictProjectTopology.Clear();
        }

        public bool Contains(object key)
        {
            // A key that is not a string always yields false rather than an exception.
            if (key is string && this._dictProjectTopology.ContainsKey((string)key))
            {
                return true;
            }
            return false;
        }

        public IDictionaryEnumerator GetEnumerator()
        {
            return new ProjectTopologyEnumerator(this._dictProjectTopology);
        }

        public bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // Reports read-only although Add, Remove, Clear and the indexer setter all change
                // the dictionary, so callers honouring this flag will not write.
                return true;
            }
        }

        public ICollection Keys
        {
            get
            {
                return (ICollection)this._dictProjectTopology.Keys;
            }
        }

        /// <summary>
        /// A missing or non-string key is ignored, so removing twice is harmless.
        /// </summary>
        public void Remove(object key)
        {
            if ((key is string) && this._dictProjectTopology.ContainsKey((string)key))
            {
                this._dictProjectTopology.Remove((string)key);
            }
        }

        public ICollection Values
        {
            get
            {
                return (ICollection)this._dictProjectTopology.Values;
            }
        }

        public object this[object key]
        {
            get
            {
                // The getter returns the stored byte array for a string key equal to a stored key,
                // otherwise null.
                if (key is string)
                {
                    foreach (DictionaryEntry d in (IDictionary)this._dictProjectTopology)
                    {
                        if (key.Equals(d.Key))
                        {
                            return d.Value;
                        }
                    }
                }
                return null;
            }
            set
            {
                // An existing key is overwritten with the new value, and a value that is
                // not a byte array throws an InvalidCastException on the cast.
                if (key is string)
                {
                    if (this._dictProjectTopology.ContainsKey((string)key))
                    {
                        this._dictProjectTopology[(string)key] = (byte[])value;
                        return;
                    }
                    this._dictProjectTopology.Add((string)key, (byte[])value);
                }
            }
        }

        /// <summary>
        /// No bounds or type checks are made, so the array must be able to hold DictionaryEntry
        /// values from index onward.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            foreach (DictionaryEntry d in (IDictionary)this._dictProjectTopology)
            {
                array.SetValue(d, index++);
            }
        }

        public int Count
        {
            get
            {
                return this._dictProjectTopology.Count;
            }
        }

        public bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public object SyncRoot
        {
            get
            {
                // Returns null, so callers cannot lock on SyncRoot to synchronize access.
                return null;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new ProjectTopologyEnumerator(this._dictProjectTopology);
        }
        #endregion

        #region Generic Archiving
        public override GenericCollectionSerializationMode? GetGenericCollectionSerializationMode(string valueName, PELTELOR.ElreVia.Core.Objects.IArchiveVersionInfo info, bool forceLegacy, PELTELOR.ElreVia.Core.Objects.IArchiveReporter reporter)
        {
            if (this.IsCompatibilitySerializationMember(valueName)) 
            {
                if(forceLegacy || this.IsCompatibilitySerializationVersion(info))
                {
                    return GenericCollectionSerializationMode.Serialize;
                }
            }
            // Every other member, and newer targets, use the base class decision.
            GenericCollectionSerializationMode? nullable = base.GetGenericCollectionSerializationMode(valueName, info, forceLegacy, reporter);
            return nullable;
        }

        private bool IsCompatibilitySerializationMember(string valueName)
        {
            return valueName == "ProjectTopologyDictionary";
        }

        private bool IsCompatibilitySerializationVersion(PELTELOR.ElreVia.Core.Objects.IArchiveVersionInfo info)
        {
            // Without version info the compatibility mode is not used, unless forceLegacy is set.
            return (info != null) && (info.GetTargetVersion(this) < new Version(3,5,1,0));
        }
        #endregion
    }

    /// <summary>
    /// Wraps the inner dictionary's enumerator so it can be handed out as an IDictionaryEnumerator
    /// over DictionaryEntry items.
    /// </summary>
    internal class ProjectTopologyEnumerator : IDictionaryEnumerator
    {
        private IEnumerator _enumerator;
	    internal ProjectTopologyEnumerator(IDictionary dict)
	    {
                // The enumerator reads the live dictionary, so changing the topology while
                // enumerating makes MoveNext throw.
                this._enumerator = dict.GetEnumerator();
	    }
        #region Methods of Interface IDictionaryEnumerator

        /// <summary>
        /// Returns the <b>DictionaryEntry</b> of the current item.
        /// </summary>
        /// <value>The dictionary's current item.</value>
        public DictionaryEntry Entry
        {
            // Current must be a DictionaryEntry here; enumerating through the non-generic
            // IDictionary gives exactly that.
            get {return (DictionaryEntry)Current;}
        }

        /// <summary>
        /// Returns the key of the current <b>DictionaryEntry</b> item of the dictionary.
        /// </summary>
        /// <value>The key of the current item of the dictionary.</value>
        public object Key
        {
            get {return ((DictionaryEntry)Current).Key;}
        }

        /// <summary>
        /// Returns the value of the current <b>DictionaryEntry</b> item of the dictionary.
        /// </summary>
        /// <value>The value of the current item of the dictionary</value>
        public object Value
        {
            get{return ((DictionaryEntry)Current).Value;}
        }

        #endregion

        #region Methods of Interface "IEnumerator" are implemented here:
        /// <summary>
        /// Returns the current item of the enumerator.
        /// </summary>
        /// <value>The current item of the enumerator.</value>
        public object Current
        {
            get
            {
                return _enumerator.Current;
            }
        }

        /// <summary>
        /// Jumps to the next entry of the dictionary.
        /// </summary>
        /// <returns>if <c>true</c>, further entries in the dictionary followed, otherwise the last entry of the dictionary has been reached.</returns>
        public bool MoveNext()
        {
            return this._enumerator.MoveNext();
        }

        /// <summary>
        /// Resets the enumerator to it's start position.
        /// </summary>
        public void Reset()
        {
            this._enumerator.Reset();
        }

        #endregion
    }
}
