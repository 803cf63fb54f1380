/*
 * Defines enumerations for command groups, block driver address resolution options and gateway
 * online state. Only BlockDriverFlags is public.
 */
using System;

namespace PELTELOR.ElreVia.Redundancy {
	internal enum CommandGroup : ushort {
		EtherCAT = 7,
		RedundancyService = 20
	}

	[Flags]
	public enum BlockDriverFlags : byte {
		/// <summary>
		/// Being zero, this member sets no bit, so it is the default value and is what remains when
		/// neither other flag is set.
		/// </summary>
		ResolveBlkDrvAddressForPlc = 0x00,
		ResolveBlkDrvAddressForGateway = 0x01,
		ResolveBlkDrvAddressDirectly = 0x02
	}

	internal enum GatewayOnlineState {
		DontKnow = 0,
		Offline = 1,
		Online = 2
	}
}
