/*
 * Reads and writes online download settings in the option store. Server addresses and the chosen
 * server live under a sub-key that each subclass names; the download folder lives under
 * OptionsHelper's shared key. Each getter falls back to a subclass default when no value of the
 * expected type is stored. SubKey is created again on every access.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FwPkg.Update
{
	/// <summary>
	/// Handle with online download options via OptionKey
	/// </summary>
	internal abstract class OnlineDownloadOptions
	{
		private const string SERVER_OPTION_CHINA_KEY = "China";
		private const string SERVER_OPTION_GLOBAL_KEY = "Global";
		private const string SEVER_SELECTED_KEY = "SelectedServer";
		protected virtual IOptionKey SubKey
		{
			get
			{
				return OptionsHelper.OptionKey.CreateSubKey(SubKeyGuid);
			}
		}

		protected abstract string SubKeyGuid { get; }

		protected abstract string DefaultChinaServer { get; }

		protected abstract string DefaulGlobalServer { get; }

		protected abstract string DefaultDirectoryPath { get; }

		protected abstract string DefaultDirectoryKey { get; }

		public string ChinaServerUri
		{
			get
			{
				if (!SubKey.HasValue(SERVER_OPTION_CHINA_KEY, typeof(string)))
				{
					return DefaultChinaServer;
				}
				return SubKey[SERVER_OPTION_CHINA_KEY] as string;
			}
		}

		public string GlobalServerUri
		{
			get
			{
				if (!SubKey.HasValue(SERVER_OPTION_GLOBAL_KEY, typeof(string)))
				{
					return DefaulGlobalServer;
				}
				return SubKey[SERVER_OPTION_GLOBAL_KEY] as string;
			}
		}

		public OnlineDownloadServerType SelectedServer
		{
			get
			{
				if (!SubKey.HasValue(SEVER_SELECTED_KEY, typeof(int)))
				{
					return OnlineDownloadServerType.CHINA;
				}
				var selectedServer = (int)(SubKey[SEVER_SELECTED_KEY]);
				// Rejects 0, negatives and anything at or above the enum's member count, falling
				// back to CHINA; with three members, only 1 and 2 pass this check.
				if (selectedServer <= 0 || selectedServer >= Enum.GetValues(typeof(OnlineDownloadServerType)).Length)
				{
					return OnlineDownloadServerType.CHINA;
				}
				return (OnlineDownloadServerType)selectedServer;
			}
			set
			{
				SubKey[SEVER_SELECTED_KEY] = (int)value;
			}
		}

		public string DefaultDirectory
		{
			get
			{
				if (!OptionsHelper.OptionKey.HasValue(DefaultDirectoryKey, typeof(string)))
				{
					return DefaultDirectoryPath;
				}
				return OptionsHelper.OptionKey[DefaultDirectoryKey] as string;
			}
			set
			{
				// Written to OptionsHelper's shared key, so ExtensionOptions and FirmwareOptions
				// must use different DefaultDirectoryKey names.
				OptionsHelper.OptionKey[DefaultDirectoryKey] = value;
			}
		}


	}
}
