/*
 * A persisted, named repository source with a location and an internal flag, and with a
 * cache-write timestamp kept only in memory. Internal sources refuse renaming and relocation.
 * Equality compares name, location and flag, while the hash uses only the location, so objects
 * that compare equal always hash alike.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceRepository
{
	[StorageVersion("3.5.0.0")]
	[TypeGuidAttribute("{9CBDD3ED-23B8-40CB-8B8B-51B95C3CA41C}")]
	public class RepositorySource : GenericObject2, IRepositorySource
	{

        /// <summary>
        /// The storage attributes on these three fields give their serialized names, defaults and
        /// version, and forbid copying them when the object is duplicated.
        /// </summary>
        [StorageVersion("3.5.0.0")]
        [StorageDefaultValue("")]
        [DefaultSerialization("Name")]
        [DefaultDuplication(DuplicationMethod.Forbidden)]
        private string _stName = string.Empty;
        [StorageVersion("3.5.0.0")]
        [StorageDefaultValue(false)]
        [DefaultSerialization("Internal")]
        [DefaultDuplication(DuplicationMethod.Forbidden)]
        private bool _bInternal = false;

        [StorageVersion("3.5.0.0")]
        [StorageDefaultValue("")]
        [DefaultSerialization("LocationUrl")]
        [DefaultDuplication(DuplicationMethod.Forbidden)]
        private string _stLocationUrl = string.Empty;


        // Remember when the cache was written
        private DateTime _lastCacheWrite;
        
      
		/// <summary>
		/// Leaves the name and location empty and the source not internal.
		/// </summary>
		public RepositorySource()
		{
            
		}

        public RepositorySource(String stName, String stLocationUrl, Boolean bInternal)
		{
            // string.Intern throws ArgumentNullException on null, so name and location must be
            // non-null.
            _stName = string.Intern(stName);
			_stLocationUrl = string.Intern(stLocationUrl);
			_bInternal = bInternal;
		}

		
		#region IRepositorySource Members

        public override string ToString()
        {
            return RepositoryName;
        }


        public override int GetHashCode()
        {
            return _stLocationUrl.GetHashCode();
        }

        /// <summary>
        /// Only exact RepositorySource instances compare, with ordinal string comparison; for
        /// example, two sources that differ only in the internal flag are not equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            RepositorySource comparingTo = (RepositorySource)obj;
            return (_stName == comparingTo._stName && _stLocationUrl == comparingTo._stLocationUrl && _bInternal == comparingTo._bInternal);
        }

        public String RepositoryName
        {
            get
            {
                return _stName;
            }
            set
            {
                if(_bInternal)
                    throw new InvalidOperationException("Cannot change the name of an internal repository source");

                // Unlike LocationUrl, a rename does not save options or rebuild the device cache.
                _stName = string.Intern(value);
                
            }
        }

        public String LocationUrl
        {
            get
            {
                return _stLocationUrl;
            }
            set
            {
                if (_bInternal)
                    throw new InvalidOperationException("Cannot change the location of an internal repository source");

                _stLocationUrl = string.Intern(value);
				// Persists the source list and reinitializes the device cache, so every relocation
				// triggers a full cache rebuild.
				APEnvironment.DeviceRepository.SourceList.SaveOptions();
			}
        }
			
        public Boolean Internal
        {
            get
            {
                return _bInternal;
            }
        }

        internal DateTime LastCacheWrite
        {
            get
            {
                return this._lastCacheWrite;
            }
            set
            {
                this._lastCacheWrite = value;
            }
        }
		#endregion
	}
}
