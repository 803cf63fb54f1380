using System;

using Jigfdt.fdt100;
using Fdt.Datatypes;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.FdtCommunicationManager;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Factory for the basic protocol version; the TypeGuid is its fixed identity, so changing it
	/// makes it a different type to anything that looks it up by this GUID.
	/// </summary>
	[TypeGuid("{953CD2B9-45BA-46cd-9381-3C8A7A584B82}")]
	public class Dpv0DevdescFactory : ProfibusBaseDevdescFactory, IFdtCreateDevDescFactory3
	{
		public Guid GetBusCategory
		{
			get
			{
				return ProfibusFdtHelper.PROTOCOL_ID_DPV0;
			}
		}

		/// <summary>
		/// Return true if this is the primary factory (instantiated for each new bus)
		/// </summary>
		public bool IsPrimaryFactory
		{
			get
			{
				return true;
			}
		}
	}

	[TypeGuid("{4C1600CD-F680-47bd-A78C-EFC2ECE4147E}")]
	public class Dpv1DevdescFactory : ProfibusBaseDevdescFactory, IFdtCreateDevDescFactory3
	{
		public Guid GetBusCategory
		{
			get
			{
				// Ties this factory to the extended protocol.
				return ProfibusFdtHelper.PROTOCOL_ID_DPV1;
			}
		}

		/// <summary>
		/// Return true if this is the primary factory (instantiated for each new bus)
		/// </summary>
		public bool IsPrimaryFactory
		{
            get
            {
                // Only the basic-version factory is primary, so this one is not created for each
                // new bus.
                return false;
            }
		}
	}
}
