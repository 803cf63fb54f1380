/*
 * Holds shared numeric constants; the class is abstract and its constructor protected, so it
 * cannot be created directly. The fields are static readonly, not const, so they cannot serve as
 * switch case labels.
 */
using System;

namespace PELTELOR.ElreVia.ExtensionSafetyOnline
{
	/// <summary>
	/// Summary description for ETCConstants.
	/// </summary>
	public abstract class ETCConstants
	{
		public static readonly Int32 MASTER_TYPE = 64;
		public static readonly Int32 SLAVE_TYPE = 65;

		/// <summary>
		/// Each VELTEBEX variant is its plain value plus 40000, for example 64 + 40000 = 40064.
		/// </summary>
		public static readonly Int32 MASTER_TYPE_VELTEBEX = 40064;
		public static readonly Int32 SLAVE_TYPE_VELTEBEX = 40065;

		public static readonly UInt32 ETC_AUTOCONFIG = 0x30000000;

		public static readonly UInt32 ETC_VENDORIDSLAVE = 0x40101801;
		public static readonly UInt32 ETC_PRODUCTCODESLAVE = 0x40101802;
		public static readonly UInt32 ETC_PHYSADRPARAADR = 0x40110000;
		
		protected ETCConstants()
		{
		}
	}
}
