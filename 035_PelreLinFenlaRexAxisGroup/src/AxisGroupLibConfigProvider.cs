/*
 * Defines the JSON shape of a required-library configuration, read through Newtonsoft.Json. Under
 * lib_config sits a list of entries, and each entry pairs a version string with controller
 * descriptions and with the libraries to load. A controller entry can match a device in one of two
 * ways: by series prefix, or by exact type and id. Either way the device version must then pass a
 * CompatibleVersionFilter built from the entry's version. Library entries keep their type as raw
 * text and expose it as a LibType value.
 */
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.AxisGroup
{
	internal class RequiredLibConfig
	{
		[JsonProperty("lib_config")]
		public List<LibraryConfig> LibraryList { get; set; }
	}
	

	internal class LibraryConfig
	{
		[JsonProperty("sm_ver")]
		public string SoftmotionVersion { get; set; }

		[JsonProperty("controllers")]
		public List<ControllerConfig> ControllerList {  get; set; }

		[JsonProperty("libs")]
		public List<LibraryInfo> Libraries { get; set; }
	}

	internal class LibraryInfo : ILibInfo
	{
		[JsonProperty("type")]
		protected string _LibType { get; private set; }

		public LibType LibraryType
		{
			get
			{
				// The text is compared with each enum member name, ignoring case, so "placeholder"
				// maps to LibType.Placeholder. Null or unmatched text falls through to Unknown.
				foreach (var name in Enum.GetNames(typeof(LibType)))
					if (name.Equals(_LibType, System.StringComparison.OrdinalIgnoreCase))
						return (LibType)Enum.Parse(typeof(LibType), name);
				return LibType.Unknown;
			}
		}

		[JsonProperty("name")]
		public string Name
		{
			get; private set;
		}

        [JsonProperty("vendor")]
        public string Vendor
        {
            get; private set;
        }

        [JsonProperty("version")]
        public string Version
        {
            get; private set;
        }
    }

	internal class ControllerConfig
	{
		[JsonProperty("dev_series")]
		public string DeviceSeries
		{
			get; private set;
		}

		[JsonProperty("dev_type")]
		public int? DeviceType
		{
			get; private set;
		}

		[JsonProperty("dev_id")]
		public string DeviceId
		{
			get; private set;
		}

		[JsonProperty("version")]
		public string DeviceVersion
		{
			get; private set;
		}

		/// <summary>
		/// Series match. The entry needs a non-empty dev_series, the given series must start with
		/// it, and the given version must pass the filter. For example, an entry with series "AB"
		/// accepts the series "ABC".
		/// </summary>
		public bool Match(string deviceSeries, string version)
		{
			if (!SupportDeviceSeries)
				return false;

			if (!deviceSeries.StartsWith(DeviceSeries))
				return false;

			CompatibleVersionFilter versionFilter = new CompatibleVersionFilter(DeviceVersion);
			if (!versionFilter.Match(version))
				return false;

			return true;
		}

		/// <summary>
		/// Identification match, used only by entries that set both dev_type and dev_id. The type
		/// must be equal, the id is compared ignoring case, and then the version is filtered.
		/// </summary>
		public bool Match(int type, string id, string version)
		{
			if (!SupportDeviceIdentification)
				return false;

			// SupportDeviceIdentification has already confirmed that DeviceType has a value, so
			// .Value cannot throw here.
			if (type != DeviceType.Value)
				return false;

			if (!id.Equals(DeviceId, StringComparison.OrdinalIgnoreCase))
				return false;

			CompatibleVersionFilter versionFilter = new CompatibleVersionFilter(DeviceVersion);
			if (!versionFilter.Match(version))
				return false;

			return true;
		}

		public bool SupportDeviceIdentification
		{
			get
			{
				return !string.IsNullOrEmpty(DeviceId) && DeviceType.HasValue;
			}
		}

		public bool SupportDeviceSeries
		{
			get
			{
				return !string.IsNullOrEmpty(DeviceSeries);
			}
		}
	}
}
