/*
 * Watches the online State variable of the function block named after the associated device object
 * and decodes its bits into read-only flags, raising a property-changed notification for each one.
 * createWatchPoints builds the path "<name>.State", subscribes UpdateState and updates once
 * immediately if the value is already valid. removeWatchPoints unsubscribes and releases the
 * watch. Editor must be set before createWatchPoints, because the name lookup goes through it.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorASInterface.Util;

namespace PELTELOR.ElreVia.DeviceEditorASInterface
{
	class MasterStatusModel : AbstractViewModel
	{
		#region member fields

		private ushort _byStatus = 0;
		private IOnlineVarRef stateRef;
		
		#endregion

		#region properties

		private bool _bConfigOK;
		public bool ConfigOK
		{
			get
			{
				return _bConfigOK;
			}
		}

		private bool _bAddress0Slave;
		public bool Address0Slave
		{
			get
			{
				return _bAddress0Slave;
			}
		}

		private bool _bPowerFailure;
		public bool PowerFailure
		{
			get
			{
				return _bPowerFailure;
			}
		}

		private bool _bPeripheryFailure;
		public bool PeripheryFailure
		{
			get
			{
				return _bPeripheryFailure;
			}
		}

		private bool _bAutoAddressingEnabled;
		public bool AutoAddressingEnabled
		{
			get
			{
				return _bAutoAddressingEnabled;
			}
		}

		#endregion properties

		private IConnectorEditor _editor = null;
		public IConnectorEditor Editor
		{
			get
			{
				return _editor;
			}
			set
			{
				_editor = value;
			}
		}

		public override void LoadData(IConnector con)
		{
		}

		public override void SaveData(IConnector con)
		{
		}

		public void removeWatchPoints()
		{
			if (stateRef != null)
			{
				// Unsubscribes before releasing the watch, and clearing the field turns a second
				// call into a no-op.
				stateRef.Changed -= new OnlineVarRefEventHandler(UpdateState);
				stateRef.Release();
				stateRef = null;
			}
		}

		public void createWatchPoints()
		{
			string strFbName = GetFunctionBlockName() + ".";
			if (strFbName != string.Empty)
			{
				stateRef = CreateWatchParameter(strFbName + "State");
				if (stateRef != null)
				{
					stateRef.Changed += new OnlineVarRefEventHandler(UpdateState);       
					// Reads the current value right away so the flags are correct before the first
					// change event arrives.
					if (stateRef.State == VarRefState.Ok)
					{
						UpdateState(stateRef);
					}
				}
			}
		}

		public void UpdateState(IOnlineVarRef stateRef)
		{
			// While the reference is not OK, the previous flags stay and no notifications are
			// raised.
			if (stateRef.State == VarRefState.Ok)
			{
				object value = stateRef.Value;
				// Bit 0 is config OK, bit 1 is address-0 slave, bit 2 is auto addressing, bit 6 is
				// power failure and bit 8 is periphery OK (inverted below). For example, 0x0105
				// sets ConfigOK and AutoAddressingEnabled true and leaves the other flags false.
				_byStatus = Convert.ToUInt16(value);
				_bConfigOK = ((_byStatus & 1) == 1);
				NotifyPropertyChanged("ConfigOK");
				_bAddress0Slave = ((_byStatus & 2) == 2);
				NotifyPropertyChanged("Address0Slave");
				_bPowerFailure = ((_byStatus & 64) == 64);
				NotifyPropertyChanged("PowerFailure");
				bool bPeripheryOK = ((_byStatus & 256) == 256);
				_bPeripheryFailure = !bPeripheryOK;
				NotifyPropertyChanged("PeripheryFailure");
				_bAutoAddressingEnabled = ((_byStatus & 4) == 4);
				NotifyPropertyChanged("AutoAddressingEnabled");
			}
		}

        private String GetFunctionBlockName()
		{
			IDeviceObject deviceObject = Editor.ConnectorEditorFrame.GetAssociatedDeviceObject(false);
			String libName = null;
			if (deviceObject != null)
			{
				libName = deviceObject.MetaObject.Name;
			}
			return libName;
		}

		private IOnlineVarRef CreateWatchParameter(string path)
		{
			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
			if (primaryProject != null)
			{
				Guid activeApplication = primaryProject.ActiveApplication;
				IVarRef varReference = APEnvironment.LanguageModelMgr.GetVarReference(activeApplication, path);
				// Returns null when there is no primary project or when the variable reference has
				// the Add flag set.
				if (!varReference.GetFlag(VarRefFlag.Add))
				{
					return APEnvironment.OnlineMgr.CreateWatch(varReference);
				}
			}
			return null;
		}
	}
}
