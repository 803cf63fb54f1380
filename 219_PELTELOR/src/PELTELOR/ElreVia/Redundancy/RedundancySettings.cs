/*
 * Holds the redundancy configuration of a pair of PLCs: addresses and ports of two communication
 * links, wait times, the name of the task to synchronize, an ordered list of service group and id
 * pairs, fieldbus flags, NIC and MAC values per PLC, and optional visualization settings. The
 * values live in attributed private fields at the end of the class, and the properties read and
 * write those fields directly. The constructors fill the same fields and leave the rest at their
 * initializers. IsEqual compares against any IRedundancySettings and checks only the members that
 * the other object's interface level exposes. GetLockTimeout walks the project object tree to the
 * task named by RedundancyTaskName and turns its interval text into a number through a scanner
 * shared by every instance, while SwapCommunicationSettings exchanges all PLC 1 and PLC 2 specific
 * values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.RedundancyObject;

using PELTELOR.ElreVia.Redundancy.VisuRedundancy;

namespace PELTELOR.ElreVia.Redundancy
{
	#region Redundancy settings

	/// <summary>
	/// Each persisted field below carries its own serialization key and StorageVersion, and the
	/// fields that have a StorageDefaultValue repeat their initializer value in that attribute.
	/// </summary>
	[TypeGuid("{5CD2E929-F4BB-4fa9-9BFC-EE91103AD3A0}")]
	[StorageVersion("3.4.0.0")]
	public class RedundancySettings : GenericObject2, IRedundancySettings6
	{
		/// <summary>
		/// maximum number of synchronisation input areas
		/// </summary>
		public static readonly ushort MAX_NUMBER_INPUTAREAS = 100;

		/// <summary>
		/// maximum number of synchronisation areas
		/// </summary>
		public static readonly ushort MAX_NUMBER_SYNCHROAREAS = 10;

		/// <summary>
		/// maximum number of synchronisation output areas
		/// </summary>
		public static readonly ushort MAX_NUMBER_OUTPUTAREAS = 100;


        /// <summary>
        /// Holds the last token read by the scanner. It is static and overwritten by every scan, so
        /// it only has meaning within a single ScanDuration or ScanDWORD call.
        /// </summary>
        private static IToken s_token;
        /// <summary>
        /// One scanner serves the whole class and is created with empty text when the type is first
        /// used. ScanDuration and ScanDWORD each reinitialize it with their own string, so one scan
        /// must finish before the next one starts.
        /// </summary>
        private static IScanner s_scanner = ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).CreateScanner("", false, false, false, false);
		
		/// <summary>
		/// redundancy settings
		/// </summary>
		public RedundancySettings()
		{
			// Sets whitespace handling on the shared static scanner, so the setting reaches scans
			// made through every instance, not just this one; the other constructors do not touch
			// it.
			s_scanner.IncludeWhitespaces = true;
		}

        /// <summary>
        /// redundancy settings
        /// </summary>
        public RedundancySettings(string stIpAddressPlc1FirstLink,
                                  string stIpAddressPlc2FirstLink,
                                  UInt16 usPortFirstLink,
                                  string stIpAddressPlc1SecondLink,
                                  string stIpAddressPlc2SecondLink,
                                  UInt16 usPortSecondLink,
                                  UInt32 uiStandbyWaitTime,
                                  string stRedundancyTaskName,
                                  RedundancySynchService[] aSynchServices,
                                  UInt32 uiServiceWaitTime,
                                  bool bEthercat,
                                  string stEthercatNICSettingPlc1,
                                  string stEthercatNICSettingPlc2,
                                  bool bProfibus)
        {
            // Writes straight into the backing fields. Members not passed here, such as
            // UseSecondLink, SyncWaitTime, TransmitSynchServices, both MAC addresses, the
            // redundancy NIC settings and VisuSettings, keep their field initializer values.
            this._stIpAddressPlc1FirstLink = stIpAddressPlc1FirstLink;
            this._stIpAddressPlc2FirstLink = stIpAddressPlc2FirstLink;
            this._usPortFirstLink = usPortFirstLink;
            this._stIpAddressPlc1SecondLink = stIpAddressPlc1SecondLink;
            this._stIpAddressPlc2SecondLink = stIpAddressPlc2SecondLink;
            this._usPortSecondLink = usPortSecondLink;
            this._uiStandbyWaitTime = uiStandbyWaitTime;
            this._stRedundancyTaskName = stRedundancyTaskName;
            // Appends to the list made by the field initializer instead of replacing it, keeping
            // the order of aSynchServices. A null array makes AddRange throw
            // ArgumentNullException.
            this._lSynchServices.AddRange(aSynchServices);
            this._bEthercat = bEthercat;
            this._stEthercatNICSettingPlc1 = stEthercatNICSettingPlc1;
            this._stEthercatNICSettingPlc2 = stEthercatNICSettingPlc2;
            this._bProfibus = bProfibus;
        }

        /// <summary>
        /// redundancy settings
        /// </summary>
        public RedundancySettings(string stIpAddressPlc1FirstLink,
                                  string stIpAddressPlc2FirstLink,
                                  UInt16 usPortFirstLink,
                                  string stIpAddressPlc1SecondLink,
                                  string stIpAddressPlc2SecondLink,
                                  UInt16 usPortSecondLink,
                                  UInt32 uiStandbyWaitTime,
                                  string stRedundancyTaskName,
                                  RedundancySynchService[] aSynchServices,
                                  UInt32 uiServiceWaitTime,
                                  bool bEthercat,
                                  string stEthercatNICSettingPlc1,
                                  string stEthercatNICSettingPlc2,
                                  bool bProfibus,
                                  string stMacAddressPlc1,
                                  string stMacAddressPlc2)
        {
            // Same as the shorter overload plus both MAC addresses. UseSecondLink,
            // TransmitSynchServices, SyncWaitTime, the redundancy NIC settings and VisuSettings
            // keep their initializer values.
            this._stIpAddressPlc1FirstLink = stIpAddressPlc1FirstLink;
            this._stIpAddressPlc2FirstLink = stIpAddressPlc2FirstLink;
            this._usPortFirstLink = usPortFirstLink;
            this._stIpAddressPlc1SecondLink = stIpAddressPlc1SecondLink;
            this._stIpAddressPlc2SecondLink = stIpAddressPlc2SecondLink;
            this._usPortSecondLink = usPortSecondLink;
            this._uiStandbyWaitTime = uiStandbyWaitTime;
            this._stRedundancyTaskName = stRedundancyTaskName;
            this._lSynchServices.AddRange(aSynchServices);
            this._bEthercat = bEthercat;
            this._stEthercatNICSettingPlc1 = stEthercatNICSettingPlc1;
            this._stEthercatNICSettingPlc2 = stEthercatNICSettingPlc2;
            this._bProfibus = bProfibus;
            this._stMacAddressPlc1 = stMacAddressPlc1;
            this._stMacAddressPlc2 = stMacAddressPlc2;
        }

        /// <summary>
        /// redundancy settings
        /// </summary>
        public RedundancySettings(string stIpAddressPlc1FirstLink,
                                  string stIpAddressPlc2FirstLink,
                                  UInt16 usPortFirstLink,
                                  string stIpAddressPlc1SecondLink,
                                  string stIpAddressPlc2SecondLink,
                                  UInt16 usPortSecondLink,
                                  UInt32 uiStandbyWaitTime,
                                  string stRedundancyTaskName,
                                  RedundancySynchService[] aSynchServices,
                                  UInt32 uiServiceWaitTime,
                                  bool bEthercat,
                                  string stEthercatNICSettingPlc1,
                                  string stEthercatNICSettingPlc2,
                                  bool bProfibus,
                                  string stMacAddressPlc1,
                                  string stMacAddressPlc2,
                                  string stEthercatNICSettingPlc1Redundancy,
                                  string stEthercatNICSettingPlc2Redundancy)
        {
            // Extends the previous overload with the redundancy NIC settings of both PLCs.
            // UseSecondLink, TransmitSynchServices, SyncWaitTime and VisuSettings still keep their
            // initializer values.
            this._stIpAddressPlc1FirstLink = stIpAddressPlc1FirstLink;
            this._stIpAddressPlc2FirstLink = stIpAddressPlc2FirstLink;
            this._usPortFirstLink = usPortFirstLink;
            this._stIpAddressPlc1SecondLink = stIpAddressPlc1SecondLink;
            this._stIpAddressPlc2SecondLink = stIpAddressPlc2SecondLink;
            this._usPortSecondLink = usPortSecondLink;
            this._uiStandbyWaitTime = uiStandbyWaitTime;
            this._stRedundancyTaskName = stRedundancyTaskName;
            this._lSynchServices.AddRange(aSynchServices);
            this._bEthercat = bEthercat;
            this._stEthercatNICSettingPlc1 = stEthercatNICSettingPlc1;
            this._stEthercatNICSettingPlc2 = stEthercatNICSettingPlc2;
            this._bProfibus = bProfibus;
            this._stMacAddressPlc1 = stMacAddressPlc1;
            this._stMacAddressPlc2 = stMacAddressPlc2;
            this._stEthercatNICSettingPlc1Redundancy = stEthercatNICSettingPlc1Redundancy;
            this._stEthercatNICSettingPlc2Redundancy = stEthercatNICSettingPlc2Redundancy;
        }
		
		/// <summary>
		/// Indicates if settings are equal
		/// </summary>
        /// <returns>true if equal</returns>
		public bool IsEqual(IRedundancySettings settings)
		{
			// Both link ports are part of the comparison.
			if (_stIpAddressPlc1FirstLink != settings.IpAddressPlc1FirstLink
				|| _stIpAddressPlc2FirstLink != settings.IpAddressPlc2FirstLink
				|| _stIpAddressPlc1SecondLink != settings.IpAddressPlc1SecondLink
				|| _stIpAddressPlc2SecondLink != settings.IpAddressPlc2SecondLink
                || _bUseSecondLink != settings.UseSecondLink
                || _usPortFirstLink != settings.PortFirstLink
                || _usPortSecondLink != settings.PortSecondLink
				|| _uiStandbyWaitTime != settings.StandbyWaitTime
				|| _stRedundancyTaskName != settings.RedundancyTaskName
                || _lSynchServices.Count != settings.SynchServices.Count
                || _bEthercat != settings.Ethercat
                || _stEthercatNICSettingPlc1 != settings.EthercatNICSettingPlc1
                || _stEthercatNICSettingPlc2 != settings.EthercatNICSettingPlc2
                || _bProfibus != settings.Profibus
				)
			{
				// Any difference in the members that every IRedundancySettings exposes ends the
				// comparison before the list is walked. This includes a different service count,
				// and that check keeps the index loop below within range of the other list.
				return false;
			}
            // Services are compared by position, so the same pairs in a different order count as
            // different: [(1,2),(3,4)] against [(3,4),(1,2)] returns false at i = 0.
            for (int i = 0; i < _lSynchServices.Count; i++)
			{
				if(_lSynchServices[i].ServiceGroup != settings.SynchServices[i].ServiceGroup
					|| _lSynchServices[i].ServiceId != settings.SynchServices[i].ServiceId)
				return false;
			}

            // Members added by later interface levels are checked only when the other object
            // implements that level. For levels 2 and 3, a missing interface is treated as holding
            // the default value, so this object must still have its initializer value to be equal.
            if (settings is IRedundancySettings2)
            {
                if (_stMacAddressPlc1 != ((IRedundancySettings2)settings).MacAddressPlc1 ||
                    _stMacAddressPlc2 != ((IRedundancySettings2)settings).MacAddressPlc2)
                    return false;
            }
            else
            {
                // Without IRedundancySettings2 the other side has no MAC addresses, so equality
                // needs both of ours to still hold the same literal the fields are initialized
                // with.
                if (_stMacAddressPlc1 != "00-00-00-00-00-00" ||
                    _stMacAddressPlc2 != "00-00-00-00-00-00")
                    return false;
            }

            if (settings is IRedundancySettings3)
            {
                if (_bTransmitSynchServices != ((IRedundancySettings3)settings).TransmitSynchServices )
                    return false;
            }
            else
            {
                // Without IRedundancySettings3 the other side counts as not transmitting sync
                // services, so only false matches.
                if(_bTransmitSynchServices == true)
                    return false;
            }

            // Unlike levels 2 and 3, a missing IRedundancySettings4, 5 or 6 skips that check
            // entirely. In that case the redundancy NIC settings, SyncWaitTime and VisuSettings of
            // this object do not affect the result.
            if (settings is IRedundancySettings4)
            {
                if (_stEthercatNICSettingPlc1Redundancy != ((IRedundancySettings4)settings).EthercatNICSettingPlc1Redundancy ||
                    _stEthercatNICSettingPlc2Redundancy != ((IRedundancySettings4)settings).EthercatNICSettingPlc2Redundancy)
                    return false;
            }

            if (settings is IRedundancySettings5)
            {
                if (_uiSyncWaitTime != ((IRedundancySettings5)settings).SyncWaitTime)
                    return false;
            }

            if (settings is IRedundancySettings6)
            {
                // Two null visu settings are equal and exactly one null is unequal. Two non-null
                // ones are compared by the visu settings' own IsEqual.
                if (_visuSettings != null)
                {
                    if (((IRedundancySettings6)settings).VisuSettings != null)
                    {
                        if (!_visuSettings.IsEqual(((IRedundancySettings6)settings).VisuSettings))
                            return false;
                    }
                    else
                        return false;
                }
                else if (((IRedundancySettings6)settings).VisuSettings != null)
                    return false;
            }

			return true;
		}

		/// <summary>
		/// ip-address of first link of plc 1 (AddressPlc1FirstLink)
		/// </summary>
		public string IpAddressPlc1FirstLink
		{
			get
			{
				return this._stIpAddressPlc1FirstLink;
			}
			set
			{
				this._stIpAddressPlc1FirstLink = value;
			}
		}

		/// <summary>
		/// ip-address of first link of plc 2 (AddressPlc2FirstLink)
		/// </summary>
		public string IpAddressPlc2FirstLink
		{
			get
			{
				return this._stIpAddressPlc2FirstLink;
			}
			set
			{
				this._stIpAddressPlc2FirstLink = value;
			}
		}

		/// <summary>
		/// Port
		/// </summary>
		public UInt16 PortFirstLink
		{
			get
			{
				return this._usPortFirstLink;
			}
			set
			{
				this._usPortFirstLink = value;
			}
		}
        /// <summary>
        /// Switch to the second communication
        /// </summary>
        public bool UseSecondLink
        {
            // None of the constructors set this value; it starts false and changes only through
            // the setter.
            get 
            {
                return this._bUseSecondLink; 
            }
            set
            {
                this._bUseSecondLink = value;
            }
        }

		/// <summary>
		/// ip-address of second link of plc 1 (AddressPlc1SecondLink)
		/// </summary>
		public string IpAddressPlc1SecondLink
		{
			get
			{
				return this._stIpAddressPlc1SecondLink;
			}
			set
			{
				this._stIpAddressPlc1SecondLink = value;
			}
		}

		/// <summary>
		/// ip-address of second link of plc 2 (AddressPlc2SecondLink)
		/// </summary>
		public string IpAddressPlc2SecondLink
		{
			get
			{
				return this._stIpAddressPlc2SecondLink;
			}
			set
			{
				this._stIpAddressPlc2SecondLink = value;
			}
		}

		/// <summary>
		/// Port
		/// </summary>
		public UInt16 PortSecondLink
		{
			get
			{
				return this._usPortSecondLink;
			}
			set
			{
				this._usPortSecondLink = value;
			}
		}

		/// <summary>
		/// Waiting time of standby-plc in ms
		/// </summary>
		public UInt32 StandbyWaitTime
		{
			get
			{
				return this._uiStandbyWaitTime;
			}
			set
			{
				this._uiStandbyWaitTime = value;
			}
		}

		/// <summary>
		/// name of the task that has to be synchronized beetween primary plc and standby plc
		/// </summary>
		public string RedundancyTaskName
		{
			get
			{
				return this._stRedundancyTaskName;
			}
			set
			{
				this._stRedundancyTaskName = value;
			}
		}

		/// <summary>
		/// List of services, that should be synchronized
		/// </summary>
		public List<IRedundancySynchService> SynchServices
		{
			get
			{
				// Returns the live list, not a copy, so callers that add or remove entries change
				// this object directly.
				return this._lSynchServices;
			}
			set
			{
				// Accepts null. After that, AddSynchService starts a new list and
				// RemoveSynchService does nothing.
				this._lSynchServices = value;
			}
		}

        /// <summary>
        /// if Ethercat master is used
        /// </summary>
        public bool Ethercat
        {
            get
            {
                return this._bEthercat;
            }
            set
            {
                this._bEthercat = value;
            }
        }

        /// <summary>
        /// NIC setting used for communication to ethercat slaves of PLC 1
        /// </summary>
        public string EthercatNICSettingPlc1
        {
            get
            {
                return this._stEthercatNICSettingPlc1;
            }
            set
            {
                this._stEthercatNICSettingPlc1 = value;
            }
        }

        /// <summary>
        /// NIC setting used for communication to ethercat slaves of PLC 2
        /// </summary>
        public string EthercatNICSettingPlc2
        {
            get
            {
                return this._stEthercatNICSettingPlc2;
            }
            set
            {
                this._stEthercatNICSettingPlc2 = value;
            }
        }

        /// <summary>
        /// if Profibus is used
        /// </summary>
        public bool Profibus
        {
            get
            {
                return this._bProfibus;
            }
            set
            {
                this._bProfibus = value;
            }
        }

		/// <summary>
		/// Adds a new synch service
		/// </summary>
		public void AddSynchService(UInt16 usServiceGroup, UInt16 usServiceId)
		{
			// Recreates the list when the SynchServices setter was given null. New entries are
			// appended at the end without a check for an existing equal pair, so duplicates are
			// possible, and the order of the adds decides the order in which IsEqual compares.
			if (this._lSynchServices == null)
			{
				this._lSynchServices = new List<IRedundancySynchService>();
			}
			RedundancySynchService synchServ = new RedundancySynchService(usServiceGroup, usServiceId);
			this._lSynchServices.Add(synchServ);
		}

		/// <summary>
		/// Remove a synch service
		/// </summary>
		public void RemoveSynchService(UInt16 usServiceGroup, UInt16 usServiceId)
		{
			if (this._lSynchServices == null)
			{
				return;
			}
			// Removes only the first entry matching both group and id and returns at once, so
			// after (1,2) has been added twice, one call leaves a single (1,2) in the list.
			// Returning right after RemoveAt also means the element that shifts into index i is
			// never skipped.
			for (int i = 0; i < this._lSynchServices.Count; i++)
			{
				if (this._lSynchServices[i].ServiceGroup == usServiceGroup
					&& this._lSynchServices[i].ServiceId == usServiceId)
				{
					this._lSynchServices.RemoveAt(i);
					return;
				}
			}
		}

        /// <summary>
        /// calculate the lock timeout from the redundancy task if it is of kind interval
        /// </summary>
        public uint GetLockTimeout(int nProjectHandle, Guid appGuid)
        {
            // Returns 0 at once only when the handle is negative, the guid is empty and the task
            // name is null or empty. If any of these does not hold, the lookup goes on.
            if (nProjectHandle < 0 && appGuid == Guid.Empty)
            {
                if(_stRedundancyTaskName == null || _stRedundancyTaskName == string.Empty)
                    return 0;
            }
            // Looks up the application object. Its direct children are then searched for the first
            // one whose type implements ITaskConfigObject.
            IMetaObjectStub app = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, appGuid);
            IMetaObjectStub tasks = null;
            IMetaObjectStub mo;
            //find task config
            foreach (Guid guid in app.SubObjectGuids)
            {
                mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (typeof(PELTELOR.ElreVia.TaskConfig.ITaskConfigObject).IsAssignableFrom(mo.ObjectType))
                {
                    tasks = mo;
                    break;
                }               
            }
            // If the application has no task configuration, the lock timeout is 0.
            if (tasks == null)
            {
                return 0;
            }
            //find task
            foreach (Guid guid in tasks.SubObjectGuids)
            {
                mo = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                // Only a child that is an ITaskObject and whose name equals the stored task name
                // is used. The comparison is ordinal string equality, so case matters.
                if (typeof(PELTELOR.ElreVia.TaskConfig.ITaskObject).IsAssignableFrom(mo.ObjectType) && mo.Name == _stRedundancyTaskName)
                {
                    PELTELOR.ElreVia.TaskConfig.ITaskObject task = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guid).Object as PELTELOR.ElreVia.TaskConfig.ITaskObject;
                    // interval
                    if (task.KindOf == PELTELOR.ElreVia.TaskConfig.KindOfTask.TaskInterval)
                    {
                        // Only interval tasks produce a value. Any other kind of task gives 0, and
                        // so does a missing task with that name.
                        uint dwInterval = 0;
                        // ScanDuration accepts text that is a single time literal. The scanner's
                        // number is returned as is when the text ends with that number followed by
                        // ms, and multiplied by 1000 when it is followed by s: if the scanner
                        // yields 5 and the text ends with 5s, the result is 5000. Any other ending
                        // falls through to the break and gives 0.
                        if (this.ScanDuration(task.Interval, out dwInterval))
                        {
                            if(task.Interval.EndsWith(dwInterval.ToString() + "ms"))
                                return dwInterval;
                            else if(task.Interval.EndsWith(dwInterval.ToString() + "s"))
                                return dwInterval * 1000;
                        }
                        else if(ScanDWORD(task.Interval, out dwInterval))
                        {                            
                            // When the interval is not a time literal, a plain decimal integer is
                            // accepted and returned unchanged, in the same unit as the ms case.
                            return dwInterval;
                        }
                    }
                    // Stops at the first task with the matching name, whatever its kind, so later
                    // children with the same name are never examined.
                    break;
                }
            }
            return 0;
        }

        /// <summary>
        /// The default of this value is the same literal that IsEqual expects from settings objects
        /// without IRedundancySettings2.
        /// </summary>
        public string MacAddressPlc1 
        {
            get
            {
                return this._stMacAddressPlc1;
            }
            set
            {
                this._stMacAddressPlc1 = value;
            }
        }

        public string MacAddressPlc2
        {
            get
            {
                return this._stMacAddressPlc2;
            }
            set
            {
                this._stMacAddressPlc2 = value;
            }
        }

        /// <summary>
        /// if the sync services should be transmitted over the second communication link
        /// </summary>
        public bool TransmitSynchServices
        {
            get
            {
                return this._bTransmitSynchServices;
            }
            set
            {
                this._bTransmitSynchServices = value;
            }
        }

        /// <summary>
        /// NIC setting used for redundant communication to ethercat slaves of PLC 1
        /// </summary>
        public string EthercatNICSettingPlc1Redundancy
        {
            get
            {
                return this._stEthercatNICSettingPlc1Redundancy;
            }
            set
            {
                this._stEthercatNICSettingPlc1Redundancy = value;
            }
        }

        /// <summary>
        /// NIC setting used for redundant communication to ethercat slaves of PLC 2
        /// </summary>
        public string EthercatNICSettingPlc2Redundancy
        {
            get
            {
                return this._stEthercatNICSettingPlc2Redundancy;
            }
            set
            {
                this._stEthercatNICSettingPlc2Redundancy = value;
            }
        }

        /// <summary>
        /// Waiting time for syncronisation of redundancy handshake
        /// </summary>
        public UInt32 SyncWaitTime
        {
            get
            {
                return this._uiSyncWaitTime;
            }
            set
            {
                this._uiSyncWaitTime = value;
            }
        }

        /// <summary>
        /// options for visu redundancy
        /// </summary>
        public IVisuRedundancySettings VisuSettings
        {
            get
            {
                return this._visuSettings;
            }
            set
            {
                this._visuSettings = value;
            }
        }
        /// <summary>
        /// Creating of the visu settings.
        /// </summary>
        public IVisuRedundancySettings CreateVisuSettings(IRedundancyObject redundObj)
        {
            // Replaces any visu settings held before, so changes made through the earlier object
            // are no longer part of these settings. The new object is returned for the caller to
            // fill.
            _visuSettings = new VisuRedundancySettings(redundObj);
            return _visuSettings;
        }

        /// <summary>
        /// Ermittelt die Dauer in ms
        /// </summary>
        private bool ScanDuration(string st, out uint uiDuration)
        {
            // Starts at 0 and stays 0 when the first token is not a time literal.
            uiDuration = 0;
            s_scanner.Initialize(st);
            // The text must start with a time literal token and contain nothing after it. A second
            // token, or a duration that overflows, makes the method return false even though
            // uiDuration may already hold the scanned value.
            if (s_scanner.GetNext(out s_token) == TokenType.KeyWordTime)
            {
                bool bOverFlow = false;
                s_scanner.GetDuration(s_token, out uiDuration, out bOverFlow);
                if (bOverFlow)
                {
                    return false;
                }
                if (s_scanner.GetNext(out s_token) != TokenType.EOF)
                {
                    return false;
                }
                else
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Ermittelt einen DWORD-Wert
        /// </summary>
        private static bool ScanDWORD(string st, out uint ui)
        {
            ui = 0;
            s_scanner.Initialize(st);
            // Accepts only a single decimal integer token with nothing after it. Any other first
            // token returns false and leaves ui at 0.
            if (s_scanner.GetNext(out s_token) == TokenType.DecimalInteger)
            {
                bool bOverFlow = false;
                bool bUnderFlow = false;
                Operator opIntType;
                ulong intValue;
                s_scanner.GetInteger(s_token, out intValue, out bOverFlow, out opIntType, out bUnderFlow);
                if (bOverFlow || bUnderFlow)
                {
                    return false;
                }
                // The scanner yields a 64-bit value, so a value above UInt32.MaxValue, for example
                // 4294967296, is rejected here before the narrowing cast.
                if (intValue > UInt32.MaxValue || intValue < UInt32.MinValue)
                {
                    return false;
                }
                if (s_scanner.GetNext(out s_token) != TokenType.EOF)
                {
                    return false;
                }
                // The range check above means this cast cannot lose data.
                ui = (uint)intValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exchanges every per-PLC value of PLC 1 with PLC 2: link addresses, EtherCAT NIC
        /// settings, redundancy NIC settings and MAC addresses. The ports, wait times, task name,
        /// service list and flags are shared by both PLCs and stay as they are. Calling it twice
        /// restores the original state.
        /// </summary>
        public void SwapCommunicationSettings()
        {
            string tmp = this._stIpAddressPlc1FirstLink;
            this._stIpAddressPlc1FirstLink = this._stIpAddressPlc2FirstLink;
            this._stIpAddressPlc2FirstLink = tmp;
            tmp = this._stIpAddressPlc1SecondLink;
            this._stIpAddressPlc1SecondLink = this._stIpAddressPlc2SecondLink;
            this._stIpAddressPlc2SecondLink = tmp;
            tmp = this._stEthercatNICSettingPlc1;
            this._stEthercatNICSettingPlc1 = this._stEthercatNICSettingPlc2;
            this._stEthercatNICSettingPlc2 = tmp;
            tmp = this._stEthercatNICSettingPlc1Redundancy;
            this._stEthercatNICSettingPlc1Redundancy = this._stEthercatNICSettingPlc2Redundancy;
            this._stEthercatNICSettingPlc2Redundancy = tmp;
            tmp = this._stMacAddressPlc1;
            this._stMacAddressPlc1 = this._stMacAddressPlc2;
            this._stMacAddressPlc2 = tmp;
            
            // Visu settings are optional. When they exist, their TCP switch-over addresses and
            // ports are swapped too, in place on the object held here, so anyone holding a
            // reference to that object sees the change.
            if(this._visuSettings != null)
            {
                IVisuRedundancySettingsTCP tcps = this._visuSettings.TCPSettings;

                tmp = tcps.IpAddressSwitchOver1;
                tcps.IpAddressSwitchOver1 = tcps.IpAddressSwitchOver2;
                tcps.IpAddressSwitchOver2 = tmp;

                UInt16 utmp = tcps.PortSwitchOver1;
                tcps.PortSwitchOver1 = tcps.PortSwitchOver2;
                tcps.PortSwitchOver2 = utmp;
            }
        }

		#region Duplicationsupport
        /// <summary>
        /// The properties read and write these fields directly, so each initializer is the value
        /// that a new object, and any constructor that does not set the field, starts with.
        /// </summary>
        [DefaultSerialization("UseSecondLink")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private bool _bUseSecondLink = false;

        [DefaultSerialization("IpAddressPlc1FirstLink")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private string _stIpAddressPlc1FirstLink = "0.0.0.0";

        [DefaultSerialization("IpAddressPlc2FirstLink")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private string _stIpAddressPlc2FirstLink = "0.0.0.0";

        /// <summary>
        /// The serialization key SendPortFirstLink differs from the property name PortFirstLink;
        /// the same holds for SendPortSecondLink below.
        /// </summary>
        [DefaultSerialization("SendPortFirstLink")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private ushort _usPortFirstLink = 1205;

        [DefaultSerialization("IpAddressPlc1SecondLink")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private string _stIpAddressPlc1SecondLink = "0.0.0.0";

        [DefaultSerialization("IpAddressPlc2SecondLink")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private string _stIpAddressPlc2SecondLink = "0.0.0.0";

        [DefaultSerialization("SendPortSecondLink")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private ushort _usPortSecondLink = 1205;

        /// <summary>
        /// Defaults to 30; the property summary gives the unit as milliseconds.
        /// </summary>
        [DefaultSerialization("StandbyWaitTime")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private uint _uiStandbyWaitTime = 30;

        /// <summary>
        /// The StorageDefaultValue matches the initializer 0, so keep both the same if either one
        /// changes.
        /// </summary>
        [DefaultSerialization("SyncWaitTime")]
        [StorageVersion("3.5.16.0")]
        [StorageDefaultValue((UInt32)0)]
        [DefaultDuplication(DuplicationMethod.Value)]
        private uint _uiSyncWaitTime = 0;

        /// <summary>
        /// GetLockTimeout looks for a task with exactly this name under the application's task
        /// configuration.
        /// </summary>
        [DefaultSerialization("RedundancyTaskName")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private string _stRedundancyTaskName = "MainTask";

        /// <summary>
        /// This list and the visu settings are the only fields here duplicated with
        /// DuplicationMethod.Copy instead of Value; both are objects with contents of their own.
        /// </summary>
        [DefaultSerialization("SynchServices")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        private List<IRedundancySynchService> _lSynchServices = new List<IRedundancySynchService>();

        [DefaultSerialization("Ethercat")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private bool _bEthercat = false;

        [DefaultSerialization("EthercatNICSettingPlc1")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private string _stEthercatNICSettingPlc1 = "00-00-00-00-00-00";

        [DefaultSerialization("EthercatNICSettingPlc2")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private string _stEthercatNICSettingPlc2 = "00-00-00-00-00-00";

        [DefaultSerialization("Profibus")]
        [StorageVersion("3.4.0.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        private bool _bProfibus = false;

        /// <summary>
        /// Like the other later fields, this one carries a StorageDefaultValue equal to its
        /// initializer.
        /// </summary>
        [DefaultSerialization("MacAddressPlc1")]
        [StorageVersion("3.5.6.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        [StorageDefaultValue("00-00-00-00-00-00")]
        private string _stMacAddressPlc1 = "00-00-00-00-00-00";

        [DefaultSerialization("MacAddressPlc2")]
        [StorageVersion("3.5.6.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        [StorageDefaultValue("00-00-00-00-00-00")]
        private string _stMacAddressPlc2 = "00-00-00-00-00-00";

        [DefaultSerialization("TransmitSynchServices")]
        [StorageVersion("3.5.9.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        [StorageDefaultValue(false)]
        private bool _bTransmitSynchServices = false;

        [DefaultSerialization("EthercatNICSettingPlc1Redundancy")]
        [StorageVersion("3.5.14.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        [StorageDefaultValue("00-00-00-00-00-00")]
        private string _stEthercatNICSettingPlc1Redundancy = "00-00-00-00-00-00";

        [DefaultSerialization("EthercatNICSettingPlc2Redundancy")]
        [StorageVersion("3.5.14.0")]
        [DefaultDuplication(DuplicationMethod.Value)]
        [StorageDefaultValue("00-00-00-00-00-00")]
        private string _stEthercatNICSettingPlc2Redundancy = "00-00-00-00-00-00";

        /// <summary>
        /// Null means there are no visu redundancy settings. CreateVisuSettings fills this field,
        /// and IsEqual and SwapCommunicationSettings both check for null before using it.
        /// </summary>
        [DefaultSerialization("VisuRedundancySettings")]
        [StorageVersion("4.0.0.0")]
        [DefaultDuplication(DuplicationMethod.Copy)]
        [StorageDefaultValue(null)]
        private IVisuRedundancySettings _visuSettings = null;
		#endregion
	}

	/// <summary>
	/// redundancy synchronization service
	/// </summary>
	[TypeGuid("{035F0544-FB89-41eb-ABAB-9C2FACA791B5}")]
	[StorageVersion("3.4.0.0")]
	public class RedundancySynchService : GenericObject2, IRedundancySynchService
	{
		/// <summary>
		/// Redundancy synch service
		/// </summary>
		public RedundancySynchService()
		{
		}

		/// <summary>
		/// Redundancy synch service
		/// </summary>
		public RedundancySynchService(UInt16 usServiceGroup, UInt16 usServiceId)
		{
			// Group and id together identify a service, and RemoveSynchService and IsEqual match
			// on both. The parameterless constructor leaves both at 0.
			this._usServiceGroup = usServiceGroup;
			this._usServiceId = usServiceId;
		}

		/// <summary>
		/// unique identifier of Service group
		/// </summary>
		public UInt16 ServiceGroup
		{
			get
			{
				return this._usServiceGroup;
			}
			set
			{
				this._usServiceGroup = value;
			}
		}

		/// <summary>
		/// service identifier
		/// </summary>
		public UInt16 ServiceId
		{
			get
			{
				return this._usServiceId;
			}
			set
			{
				this._usServiceId = value;
			}
		}

		#region Duplicationsupport
		/// <summary>
		/// Both fields persist by value under these keys. Since they have no initializer, they
		/// start at 0.
		/// </summary>
		[DefaultSerialization("ServiceGroup")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Value)]
		private UInt16 _usServiceGroup;

		[DefaultSerialization("ServiceId")]
		[StorageVersion("3.4.0.0")]
		[DefaultDuplication(DuplicationMethod.Value)]
		private UInt16 _usServiceId;
		#endregion
	}
	#endregion	
}
