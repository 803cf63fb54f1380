/*
 * Fills in the extension-specific values for OnlineDownloadOptions: its own option sub-key,
 * default China and global server addresses, a default download folder and the option name under
 * which a chosen folder is stored. The default folder sits under the user's Personal folder and is
 * recomputed on every read.
 */
using System;
using System.IO;
using System.Windows;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PelreLin.FwPkg.Update
{
	/// <summary>
	/// Handle with extension download options via OptionKey
	/// </summary>
	internal class ExtensionOptions : OnlineDownloadOptions
	{
		protected override string SubKeyGuid
		{
			get
			{
				return "{33B71D05-C33A-4D2B-877D-19BEEBD093FB}";
			}
		}

		protected override string DefaultChinaServer
		{
			get
			{
				return "https://cn.downloads.example/packages/extensions";
			}
		}

		protected override string DefaulGlobalServer
		{
			get
			{
				return "https://global.downloads.example/packages/extensions";
			}
		}

		protected override string DefaultDirectoryPath
		{
			get
			{
				return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
										"Example Automation", "Extensions");
			}
		}

		protected override string DefaultDirectoryKey
		{
			get
			{
				return "ExtensionDefaultDirectory";
			}
		}
	}
}
