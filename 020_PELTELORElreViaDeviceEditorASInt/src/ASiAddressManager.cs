/*
 * Checks and assigns AS-i slave addresses and reports address and profile conflicts at compile
 * time. ASiAddressManager holds a list of sibling slave configs and answers whether an address is
 * taken, valid, or the next free one. AddressManagerFactory subscribes to object and compile
 * events once the system is initialised. It refuses to add a zero-address slave when no address is
 * left and gives a newly added slave the next free address. Before each compile it checks every
 * master on the compiled application's PLC and publishes any errors as a language model.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;


using Strings = PELTELOR.ElreVia.DeviceEditorASInterface.Strings;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditor.Util;

namespace PELTELOR.ElreVia.DeviceEditorASInterface {
	#region ASiAddressManager
	/// <summary>
	/// Works on whatever list is assigned to Slaves, so callers load the sibling slaves of one
	/// master before asking anything.
	/// </summary>
	public class ASiAddressManager {
		/// <summary>
		/// Replaced wholesale by the Slaves setter, so the manager and its caller share the same
		/// list instance.
		/// </summary>
		List<SlaveConfig> _slaves = new List<SlaveConfig>();
		
		public ASiAddressManager() {
		}
		
		internal List<SlaveConfig> Slaves {
			get { return _slaves; }
			set { _slaves = value; }
		}
		
		/// <summary>
		/// Copies the address onto every listed config whose ObjectGuid equals the source's,
		/// including several configs that all have an empty guid.
		/// </summary>
		internal void UpdateAddress(SlaveConfig source) {
			foreach (SlaveConfig config in _slaves) {
				if (source.ObjectGuid == config.ObjectGuid) {
					config.Address = source.Address;
				}
			}
		}
		
		/// <summary>
		/// Returns true when any other listed config occupies byAddress, either directly or through
		/// a combined slave's range; the source config itself is skipped.
		/// </summary>
		internal bool CheckAddressUsed(SlaveConfig source, byte byAddress) {
			bool bExists = false;
			foreach (SlaveConfig config in _slaves) {
				// A config with an empty guid is compared by reference instead, so the source is
				// skipped but other unsaved configs are still checked against it.
				bool sameGuid = source.ObjectGuid == config.ObjectGuid;
				if (config.ObjectGuid == Guid.Empty) {
					sameGuid = config == source;
					// addr changed = slaves with objectguid empty(new configs)with same 
					// addresses are indistinguishable(object==object not possible)
				}
				
				if (!sameGuid) {
					// An address clashes when it equals this config's address, or when it is 32
					// above it and IdCode0 is not 10: a slave at 5 makes both 5 and 37 used.
					if (config.Address == byAddress) {
						bExists = true;
					}
					// 0 B âˆ’ Backup Bank: wird nicht in data exchange berücksichtigt-überlappung wird akzepiert
					if (config.IdCode0 != 10 && config.Address == byAddress - 32) {
						bExists = true;
					}
					// A combined slave also occupies the addresses after its own, with the count
					// taken from IdCode2; any other IdCode2 leaves idCount at 0, so no range is
					// added.
					if (config.IoCode == 0x6) {
						// check if address lies in a combined slaves range
						if (config.IdCode0 == 0x0 || config.IdCode0 == 10) {
							int idCode2 = config.IdCode2;
							int idCount = 0;
							if (idCode2 == 0x2 || idCode2 == 0xa) {
								idCount = 2;
							}
							if (idCode2 == 0x3 || idCode2 == 0xb) {
								idCount = 3;
							}
							if (idCode2 == 0x4 || idCode2 == 0xc) {
								idCount = 4;
							}
							// Example: config at 5 with IdCode0 0 and IdCode2 3 gives idCount 3,
							// so 6 and 7 clash, and through the minus-32 test so do 38 and 39; 5
							// itself was caught above.
							if (byAddress > config.Address && byAddress < config.Address + idCount) {
								bExists = true;
							}
							if ((config.IdCode0 == 0x0) && byAddress - 32 > config.Address && 
								byAddress - 32 < config.Address + idCount) {
								bExists = true;
							}
						}
					}
				}
			}
			return bExists;
		}

		/// <summary>
		/// Scans upward from 1 and returns the first address CheckAddressUsed rejects nothing for,
		/// or 0 when none is free, which callers treat as "full".
		/// </summary>
		internal byte GetNextFreeAddress(SlaveConfig config) {
			// Only a config with IdCode0 0xa may use 33 to 63; others stop at 31.
			int limit = SupportsExtendedAddressing(config) ? 64 : 32;
			for (byte n = 1; n < limit; n++) {
				// 32 is skipped because CheckAddress rejects it as invalid; this only matters when
				// the limit is 64.
				if (n != 32)
					if (!CheckAddressUsed(config, n))
						return n;
			}
			return 0;
		}

		private static bool SupportsExtendedAddressing(SlaveConfig config) {
			return config.IdCode0 == 0xa;
		}

		/// <summary>
		/// Same test as CheckAddress with the message thrown away.
		/// </summary>
		internal bool CheckAddressAvailable(SlaveConfig slaveConfig, byte address) {
			string errmsg;
			return CheckAddress(slaveConfig, address, out errmsg);
		}
		/// <summary>
		/// The duplicate test runs first, so a duplicated address reports ErrorDuplicateAddress
		/// even if it is also out of range. Address 0, 32 or 64 and up gives ErrorInvalidAddress;
		/// 33 to 63 gives ErrorAddressingMode unless IdCode0 is 0xa.
		/// </summary>
		internal bool CheckAddress(SlaveConfig source, byte byAddress, out string message) {
			if (CheckAddressUsed (source, byAddress)) {
				message = Strings.ErrorDuplicateAddress;
				return false;
			}
			if (byAddress <= 0 || byAddress >= 64 || byAddress == 32) {
				message = Strings.ErrorInvalidAddress;
				return false;
			}
			// check conf
			if (source.IdCode0 != 0xa && byAddress > 32) {
				message = Strings.ErrorAddressingMode;
				return false;
			}
			message = String.Empty;
			return true;
		}

		/// <summary>
		/// Collects 1 to 62 minus any address a listed slave holds directly; unlike
		/// CheckAddressUsed, it ignores the plus-32 and combined-range rules. The flag named isFree
		/// is true when the address is taken.
		/// </summary>
		internal IList<byte> GetFreeAddresses() {
			List<byte> addresses = new List<byte>();
			for (byte n = 1; n < 63; n++) {
				bool isFree = false;
				foreach (SlaveConfig config in _slaves) {
					if (config.Address == n) {
						isFree = true;
						break;
					}
				}
				if (!isFree) {
					addresses.Add(n);
				}
			}
			return addresses;
		}

	}
	#endregion

	#region IAsiAddressManagerFactory
	/// <summary>
	/// Empty interface that only serves as the system-interface key for the factory below.
	/// </summary>
	[SystemInterface]	
		public interface IASiAddressManagerFactory { 
		}
	#endregion
	#region AddressManagerFactory
	
	/// <summary>
	/// Gets no per-object state: each event builds a fresh ASiAddressManager from the slaves
	/// currently under the parent or master.
	/// </summary>
	[TypeGuid("{320FE522-2F17-4eda-9E96-46ACC75DD43D}")]	
	[SystemInterface("PELTELOR.ElreVia.DeviceEditorASInterface.IASiAddressManagerFactory")]	
		public class AddressManagerFactory:DeviceObjectManager, IASiAddressManagerFactory, ILanguageModelProvider {
		#region DeviceObjectManager
		/// <summary>
		/// Called through OnAllSystemInstancesAvailable, so every manager it touches already
		/// exists.
		/// </summary>
		protected override void RegisterObjectEvents() {
			APEnvironment.ObjectMgr.ObjectAdding += new ObjectAddingEventHandler(OnObjectAdding);
			APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
			APEnvironment.ObjectMgr.ObjectLoaded += new ObjectEventHandler(OnObjectLoaded);
			APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
			APEnvironment.ObjectMgr.ObjectRemoved += new ObjectRemovedEventHandler(OnObjectRemoved);
			APEnvironment.LanguageModelMgr.BeforeCompile += new CompileEventHandler(OnCompile);
			APEnvironment.Engine.Projects.AfterPrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
			// Keeps a device buffer filtered by IsMaster; OnCompile iterates its DeviceGuids.
			masterGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsMaster);
		}
		#endregion
		
		#region DeviceManager Helper
		/// <summary>
		/// A device counts as master or slave when it has at least one connector of that module
		/// type.
		/// </summary>
		internal bool IsMaster(IDeviceManagerInfo info) {
			return info.FindConnectors(ASiModuleType.MASTER).Count > 0;
		}

		internal bool IsSlave(IDeviceManagerInfo info) {
			return info.FindConnectors(ASiModuleType.SLAVE).Count > 0;
		}
		#endregion
		#region register object events
		/// <summary>
		/// Runs before insertion: for each slave connector of a slave device still at address 0, it
		/// loads the slaves under the intended parent and cancels the add with ErrorNoFreeAddresses
		/// when GetNextFreeAddress returns 0.
		/// </summary>
		private void OnObjectAdding(Object sender, ObjectAddingEventArgs e) {
			IDeviceObject deviceObject = e.Object as IDeviceObject;
			if ((deviceObject != null) && (deviceObject.DeviceIdentification.Type == ASiModuleType.SLAVE)) {
				foreach (IConnector con2 in deviceObject.Connectors) {
					if ((con2.ModuleType == ASiModuleType.SLAVE) && (con2.ConnectorRole == ConnectorRole.Slave)) {
						SlaveConfig slaveConfig = new SlaveConfig();
						slaveConfig.LoadAsiData(con2);
						if (slaveConfig.Address == 0) {
							IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(e.ProjectHandle, e.ParentObjectGuid);
							ASiAddressManager manager = new ASiAddressManager();
							manager.Slaves = ConfigManager.LoadExistingSlaves(info);
							if (manager.GetNextFreeAddress(slaveConfig) == 0) {
								e.Cancel(new Exception(Strings.ErrorNoFreeAddresses));
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs after insertion, when the new object can be looked up by its own guid.
		/// </summary>
		private void OnObjectAdded(Object sender, ObjectEventArgs e) {
			IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(e.ProjectHandle, e.ObjectGuid);
			if (IsSlave(info)) {
				AddSlave(info);
			}
		}

		
		/// <summary>
		/// Gives each slave connector still at address 0 the next free address among its parent
		/// connector's slaves and writes it back through ConfigManager.UpdateSlave.
		/// </summary>
		private void AddSlave(IDeviceManagerInfo info) {
			foreach (IConnector connector in info.FindConnectors(ASiModuleType.SLAVE, ConnectorRole.Slave)) {
				SlaveConfig slaveConfig = new SlaveConfig();
				slaveConfig.LoadData(connector);
				
				if (slaveConfig.Address == 0) {
					ASiAddressManager manager = new ASiAddressManager();

					IConnector parentConnector = ConfigManager.GetParentConnector(connector);	
					manager.Slaves = ConfigManager.LoadExistingSlaves(parentConnector);	
					byte nextFreeAddress = manager.GetNextFreeAddress(slaveConfig);
					// Falls back to 1 so a zero address is not written; OnObjectAdding normally
					// cancels the add before this case arises.
					if (nextFreeAddress == 0) {
						nextFreeAddress = 1;
					}
					slaveConfig.Address = nextFreeAddress;
					ConfigManager.UpdateSlave(info.ProjectHandle, info.ObjectGuid, slaveConfig);

				}
				
			}
		}

		private void OnObjectLoaded(object sender, ObjectEventArgs e) {
		}

		private void OnObjectRemoved(Object sender, ObjectRemovedEventArgs e) {

		}
		private void OnObjectModified(Object sender, ObjectModifiedEventArgs e) {
		}
		#endregion
		
		private Guid applicationGuid = Guid.Empty;
		/// <summary>
		/// Pairs each offending slave config with its message; it is refilled on every compile and
		/// read by GetLanguageModel.
		/// </summary>
		private List<KeyValuePair<SlaveConfig, string>> compileErrors = new List<KeyValuePair<SlaveConfig, string>>();
		#region compile hook
		/// <summary>
		/// Clears old errors and finds the PLC that owns the compiled application. It then checks
		/// each known master on that same PLC. Any exception ends the checks silently, but the
		/// finally block still publishes whatever errors were gathered, or removes the old error
		/// model when there are none.
		/// </summary>
		private void OnCompile(Object sender, CompileEventArgs e) {
			compileErrors.Clear();
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject==null) {
				return;
			}
			try {
				Guid plcGuid = ConfigManager.GetPLCGuid(primaryProject.Handle, e.ApplicationGuid);
				foreach (Guid guid in masterGuids.DeviceGuids) {
					Guid guid2 = ConfigManager.GetPLCGuid(primaryProject.Handle, guid);
					if (guid2 == plcGuid) {
						CheckSlaveProfiles(primaryProject.Handle, guid);
					}
				}
			}
			catch (Exception) {
			}
			finally {
				if (compileErrors.Count > 0) {
					APEnvironment.LanguageModelMgr.PutLanguageModel((ILanguageModelProvider)this,true);
				} else {
					APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(primaryProject.Handle,ErrorXML.ASiErrorGuid);
				}
			}
			
		}

		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject) {
		}

		#region checks
		/// <summary>
		/// Reads every master connector of the device and its slaves. Under the S_3_0_ASI_MASTER
		/// profile, a slave whose combined transaction type is above 1 is reported. After that,
		/// each slave's own address is run through CheckAddress against all its siblings.
		/// </summary>
		private void CheckSlaveProfiles(int projectHandle,Guid masterGuid) {
			IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, masterGuid);
			foreach (IConnector con in info.FindConnectors(ASiModuleType.MASTER)) {
				MasterConfigModel masterConfigModel = new MasterConfigModel();
				masterConfigModel.LoadData(con);
				
				List<SlaveConfig> slaves = ConfigManager.LoadExistingSlaves(con);
				if (masterConfigModel.MasterProfile == MasterProfile.S_3_0_ASI_MASTER) {
					foreach (SlaveConfig slave2 in slaves) {
						int transactionType = CombinedTransaction.GetType(slave2.IoCode, slave2.IdCode0, slave2.IdCode2);
						if (transactionType > 1) {
							string s2 = string.Format(Strings.ErrorSlaveProfileNotSupported,slave2.DeviceID);
							compileErrors.Add(new KeyValuePair<SlaveConfig,string>(slave2,s2));
						}
					}
				}
				//conflict address? 0, conflicts
				ASiAddressManager manager = new ASiAddressManager();
				// The slaves are checked against the list that contains them; CheckAddressUsed
				// skips each one's own entry by guid or by reference.
				manager.Slaves = slaves;
				string errmsg=string.Empty;
				foreach (SlaveConfig config in slaves) {
					if (!manager.CheckAddress(config, config.Address,out errmsg)) {
						compileErrors.Add(new KeyValuePair<SlaveConfig,string>(config,errmsg));
					}
				}
			}
		}

		
		#endregion
		private IDeviceManagerBuffer masterGuids;
		/// <summary>
		/// Builds the error model from the compileErrors left by the last OnCompile.
		/// </summary>
		public string GetLanguageModel() {
			return ErrorXML.CreateLanguageModel(applicationGuid, compileErrors);
		}
		#endregion
	}
	#endregion
}
