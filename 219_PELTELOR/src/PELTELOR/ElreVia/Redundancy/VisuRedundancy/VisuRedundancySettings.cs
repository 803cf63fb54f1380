/*
 * Holds the stored settings for visualisation redundancy: an enable flag, a line type, a command
 * repeat count, several timeouts, a seamless flag and an optional nested TCP settings object. Each
 * setting field carries attributes that give its serialized name, storage version, stored default
 * and duplication method. Setting Enabled passes the new value to Helper.TaskHandle for the
 * attached redundancy object, but only when one is attached. IsEqual compares every setting,
 * including the TCP object, against another instance.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Redundancy;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
    [TypeGuid("{475A829B-CC27-400A-B9FF-F2FFC9D6373C}")]
    [StorageVersion("4.0.0.0")]
    public class VisuRedundancySettings : GenericObject2, IVisuRedundancySettings
    {
        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("Enabled")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(false)] 
        bool _enabled;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("LineType")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(EVisuRedundancyLine.Simplex)] 
        EVisuRedundancyLine _lineType;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("CmdRepeat")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue((byte)3)] 
        byte _cmdRepeat = 3;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("RcvTimeout")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(5000U)] 
        uint _rcvTimeout = 5000;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("TrsTimeout")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(10000U)] 
        uint _trsTimeout = 10000;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("HeartBeatTime")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(0U)] 
        uint _heartBeatTime = 0;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("WebVisuCmdTimeout")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(2000U)] 
        uint _webVisuCmdTimeout = 2000;
        
        /// <summary>
        /// This is the only field marked for cloning rather than shallow duplication. Its stored
        /// default is null, so the object may be absent until CreateVisuSettingsTCP or the setter
        /// supplies one, and readers must allow for null, as IsEqual does.
        /// </summary>
        [DefaultDuplication(DuplicationMethod.Clone)]
        [DefaultSerialization("TCPSettings")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(null)] 
        IVisuRedundancySettingsTCP _TCPSettings;

        [DefaultDuplication(DuplicationMethod.Shallow)]
        [DefaultSerialization("UseSeamlessDwn")]
        [StorageVersion("4.0.0.0")]
        [StorageDefaultValue(false)] 
        bool _useSeamlessDwn;        

        /// <summary>
        /// This field has no storage attributes and is set only through the constructor or
        /// RedundObj. When the parameterless constructor is used it stays null, and Enabled then
        /// skips the TaskHandle call.
        /// </summary>
        IRedundancyObject _redundObj;

        public VisuRedundancySettings()
        {
        }

        public VisuRedundancySettings(IRedundancyObject redundObj)
        {
            _redundObj = redundObj;

        }

        public IRedundancyObject RedundObj
        {
            get
            {
                return _redundObj;
            }
            set
            {
                _redundObj = value; 
            }
        }  

        public bool Enabled
        {
            get
            {
                return this._enabled;
            }
            set
            {                
                // The field is updated before the helper call, and the call runs on every
                // assignment, even when the value does not change.
                this._enabled = value;
                if (RedundObj != null)
                {
                    // The helper receives the redundancy object, null as the second argument, and
                    // the new flag value.
                    Helper.TaskHandle(RedundObj, null, this._enabled);
                }
            }
        }

        public EVisuRedundancyLine LineType
        {
            get
            {
                return _lineType;
            }
            set
            {
                _lineType = value;
            }
        }

        public byte CmdRepeat
        {
            get
            {
                return _cmdRepeat;
            }
            set
            {
                _cmdRepeat = value;
            }
        }

        public uint RcvTimeout
        {
            get
            {
                return _rcvTimeout;
            }
            set
            {
                _rcvTimeout = value;
            }
        }

        public uint TrsTimeout
        {
            get
            {
                return _trsTimeout;
            }
            set
            {
                _trsTimeout = value;
            }
        }

        public uint HeartBeatTime
        {
            get
            {
                return _heartBeatTime;
            }
            set
            {
                _heartBeatTime = value;
            }
        }

        public uint WebVisuCmdTimeout
        {
            get
            {
                return _webVisuCmdTimeout;
            }
            set
            {
                _webVisuCmdTimeout = value;
            }
        }

        public bool UseSeamlessDwn
        {
            get
            {
                return _useSeamlessDwn;
            }
            set
            {
                _useSeamlessDwn = value;
            }
        }
        
        public IVisuRedundancySettingsTCP TCPSettings
        {
            get
            {
                return _TCPSettings;
            }
            set
            {
                _TCPSettings = value;
            }
        }             

        public IVisuRedundancySettingsTCP CreateVisuSettingsTCP()
        {
            // Any TCP settings already held are replaced by a fresh VisuRedundancySettingsTCP.
            // Callers configure the returned instance, which is the same object the TCPSettings
            // property now returns.
            _TCPSettings = new VisuRedundancySettingsTCP();
            return _TCPSettings;
        }

        /// <summary>
        /// The eight scalar settings are compared first, and any mismatch returns false. The TCP
        /// settings are compared after that, while RedundObj is not compared at all. settings is
        /// dereferenced directly, so it must not be null. For example, if both TCP objects are null
        /// and the scalars match, the result is true. If only one TCP object is null, the result is
        /// false.
        /// </summary>
        public bool IsEqual(IVisuRedundancySettings settings)
        {
            if (Enabled != settings.Enabled || 
                LineType != settings.LineType ||
                CmdRepeat != settings.CmdRepeat ||
                RcvTimeout != settings.RcvTimeout ||
                TrsTimeout != settings.TrsTimeout ||
                HeartBeatTime != settings.HeartBeatTime ||
                UseSeamlessDwn != settings.UseSeamlessDwn ||
                WebVisuCmdTimeout != settings.WebVisuCmdTimeout)
                return false;

            if (_TCPSettings != null)
            {
                if (settings.TCPSettings == null)
                    return false;

                // When both sides hold TCP settings, the comparison is handed to the TCP object's
                // own IsEqual.
                if (_TCPSettings.IsEqual(settings.TCPSettings) == false)
                    return false;

            }
            else if (settings.TCPSettings != null)
                return false;
            
            return true;
        }
    }
}
