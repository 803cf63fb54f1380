/*
 * Sends four-byte AS-i commands to a connected device. Each command is a code, an address, a value
 * and a trailing 0. SendCommand places the bytes as the prepared value of a watch on host
 * parameter 100 and then writes the device's prepared variables. ASiModuleType holds the
 * module-type numbers that the rest of the code compares connector ModuleType against.
 */
using System;
using PELTELOR.ElreVia.Core.IO;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core;

using Strings = PELTELOR.ElreVia.DeviceEditorASInterface.Strings;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorASInterface {
	#region ASiCommand
	internal class ASiCommand {
		IOnlineDevice2 onlineDevice;

		internal ASiCommand(IOnlineDevice2 onlineDevice) {
			this.onlineDevice = onlineDevice;
		}

		internal void WriteParameter(IConnector5 con, Byte address, Byte parameter) {
			// Cmd: 0x5, Address(), Param, Stop
			// Send command
			byte[] sendCmd = new byte[] {0x5, address, parameter, 0};
			// For example, address 7 and parameter 3 give the bytes 5, 7, 3, 0.
			SendCommand(con, sendCmd);
		}

		internal void ChangeSlaveAddress(IConnector5 con, Byte oldAddress, Byte newAddress) {
			// Cmd: 0x14(), oldAdr, newAdr, Stop
			// Cmd: 0x14, 0x0, 0x55, 0
			// Send command
			byte[] sendCmd = new byte[] {20, oldAddress, newAddress, 0};
			// Code 20 is the 0x14 named in the comment above.
			SendCommand(con, sendCmd);
		}

		/// <summary>
		/// Does nothing, and raises nothing, when parameter 100 is missing or cannot be watched.
		/// </summary>
		internal void SendCommand(IConnector5 con, Byte[] cmdBytes) {
			IDataElement2 commandCyclicData = con.HostParameterSet.GetParameter(100) as IDataElement2;
			if (commandCyclicData != null && commandCyclicData.CanWatch) {
				IOnlineVarRef commandWatch;
				commandWatch = commandCyclicData.CreateWatch();
				// The bytes are boxed one by one into an object array before being assigned as the
				// prepared value.
				object[] dataBytes = new object[cmdBytes.Length];
				for (int i = 0; i < cmdBytes.Length; i++) {
					dataBytes[i] = cmdBytes[i];
				}
				commandWatch.PreparedValue = dataBytes;
				// Writes every prepared variable reference of the device, not only this command's
				// watch.
				onlineDevice.WriteVariables(onlineDevice.PreparedVarRefs);
			}
			
		}
	}
	#region ASiModuleType
	internal class ASiModuleType {
		public static readonly int MASTER = 130;
		public static readonly int SLAVE = 131;
	}
	#endregion
}
#endregion
