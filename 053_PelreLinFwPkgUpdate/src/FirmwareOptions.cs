/*
 * Fills in the firmware-specific values for OnlineDownloadOptions: its own option sub-key, default
 * China and global server addresses, a default folder under the user's Personal folder and the
 * option name under which a chosen folder is stored.
 */
using System;
using System.IO;
using System.Windows;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FwPkg.Update
{
	/// <summary>
	/// Handle with firmware download options via OptionKey
	/// </summary>
	internal class FirmwareOptions : OnlineDownloadOptions
	{
		protected override string SubKeyGuid
		{
			get
			{
				return "{B2209A55-FCF1-4C13-8F02-195D6085A3FD}";
			}
		}

		protected override string DefaultChinaServer
		{
			get
			{
				return "https://cn.downloads.example/packages/firmwares";
			}
		}

		protected override string DefaulGlobalServer
		{
			get
			{
				return "https://global.downloads.example/packages/firmwares";
			}
		}

		protected override string DefaultDirectoryPath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
										"Example Automation", "Firmwares");
			}
		}

		protected override string DefaultDirectoryKey
		{
			get
			{
				return "FirmwareDefaultDirectory";
			}
		}
	}
}
