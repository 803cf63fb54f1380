/*
 * Holds the TCP settings for visualization redundancy: two switch-over addresses and ports, two
 * connection timeouts, TLS and certificate options, and a flag for redundancy parameters. Each
 * value is persisted, deep-copied and given a default for data stored without it. IsEqual compares
 * a subset of these values with another settings object.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Redundancy.VisuRedundancy
{
	[TypeGuid("{3FA7C46F-63ED-44F8-B8C2-8A211A4978B1}")]
	[StorageVersion("4.0.0.0")]
	public class VisuRedundancySettingsTCP : GenericObject2, IVisuRedundancySettingsTCP
	{
		[DefaultSerialization("IpAddressSwitchOver1")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue("0.0.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _ipAddressSwitchOver1 = "0.0.0.0";

		[DefaultSerialization("PortSwitchOver1")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue((ushort)8080)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ushort _portSwitchOver1 = 8080;
		
		[DefaultSerialization("IpAddressSwitchOver2")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue("0.0.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _ipAddressSwitchOver2 = "0.0.0.0";
		
		[DefaultSerialization("PortSwitchOver2")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue((ushort)8080)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ushort _portSwitchOver2 = 8080;
		
		/// <summary>
		/// Both timeouts are unsigned, and the defaults are 3000 for the line-break timeout and
		/// 2000 for the active timeout.
		/// </summary>
		[DefaultSerialization("ConnLineBreakTimeout")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue((uint)3000)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private uint _connLineBreakTimeout = 3000;
		
		[DefaultSerialization("ConnActiveTimeout")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue((uint)2000)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private uint _connActiveTimeout = 2000;
		
		[DefaultSerialization("UseTLS")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private bool _useTLS = false;
		
		[DefaultSerialization("UseCertificate")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private bool _useCertificate = false;

		/// <summary>
		/// This value is stored under ClientCertificateName and exposed as Plc2CertificateName.
		/// </summary>
		[DefaultSerialization("ClientCertificateName")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _plc2CertificateName = "";

		/// <summary>
		/// This value is stored under ServerCertificateName and exposed as Plc1CertificateName, and
		/// the persisted key, not the field name, decides whether existing data can be read.
		/// </summary>
		[DefaultSerialization("ServerCertificateName")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _plc1CertificateName = "";

		[DefaultSerialization("UseRedundParam")]
		[StorageVersion("4.0.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private bool _useRedundParam = false;

		public string IpAddressSwitchOver1
		{
			get { return _ipAddressSwitchOver1; }
			set { _ipAddressSwitchOver1 = value; }
		}

		public ushort PortSwitchOver1
		{
			get { return _portSwitchOver1; }
			set { _portSwitchOver1 = value; }
		}

		public string IpAddressSwitchOver2
		{
			get { return _ipAddressSwitchOver2; }
			set { _ipAddressSwitchOver2 = value; }
		}

		public ushort PortSwitchOver2
		{
			get { return _portSwitchOver2; }
			set { _portSwitchOver2 = value; }
		}

		public uint ConnLineBreakTimeout
		{
			get { return _connLineBreakTimeout; }
			set { _connLineBreakTimeout = value; }
		}

		public uint ConnActiveTimeout
		{
			get { return _connActiveTimeout; }
			set { _connActiveTimeout = value; }
		}

		public bool UseTLS
		{
			get { return _useTLS; }
			set { _useTLS = value; }
		}

		public bool UseCertificate
		{
			get { return _useCertificate; }
			set { _useCertificate = value; }
		}

		public string Plc1CertificateName
		{
			get { return _plc1CertificateName; }
			set { _plc1CertificateName = value; }
		}

		public string Plc2CertificateName
		{
			get { return _plc2CertificateName; }
			set { _plc2CertificateName = value; }
		}

		public bool UseRedundParam
		{
			get { return _useRedundParam; }
			set { _useRedundParam = value; }
		}

        /// <summary>
        /// Returns false on the first differing value among the addresses, ports, timeouts, UseTLS
        /// and UseRedundParam; the certificate flag and names are not compared. Addresses use
        /// string equality, so any difference in spelling counts, and a null argument throws
        /// NullReferenceException.
        /// </summary>
        public bool IsEqual(IVisuRedundancySettingsTCP settings)
		{
			if ((this.IpAddressSwitchOver1 != settings.IpAddressSwitchOver1) ||
				(this.PortSwitchOver1 != settings.PortSwitchOver1) ||
				(this.IpAddressSwitchOver2 != settings.IpAddressSwitchOver2) ||
				(this.PortSwitchOver2 != settings.PortSwitchOver2) ||
				(this.ConnLineBreakTimeout != settings.ConnLineBreakTimeout) ||
				(this.ConnActiveTimeout != settings.ConnActiveTimeout) ||
				(this.UseTLS != settings.UseTLS) ||
				(this.UseRedundParam != settings.UseRedundParam))
			{
				return false;
			}

			return true;
		}
	}
}
