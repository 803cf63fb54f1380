/*
 * Replaces the stock multiple-download batch command with a wrapper that first scans the
 * arguments. It picks out an online-change mode and resolves the remaining names to application
 * GUIDs. When compile-info reload is enabled and the mode is try or force, it hooks a
 * DownloadEventHandler into the online manager's download events and each listed application's
 * login event, marking each one for CompileInfoReload boot-project transfer. It then runs the
 * original command with the same arguments, and a finally block unhooks the events afterwards.
 */
using System;
using System.Collections.Generic;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.CommandBase;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	[TypeGuid("{D4672EE6-9FB1-40D5-B084-4F326B36B315}")]
	public class CustomizedMultipleDownloadCommand : CommonCustomizedStandardCommand
	{

		/// <summary>
		/// Names the stock command this wrapper stands in for and forwards to.
		/// </summary>
		public override System.Guid OriginalCommandGuid
		{
			get { return TypeGuidConstants.GUID_MULTIPLE_DOWNLOAD_ORI; }
		}

		/// <summary>
		/// Matched only after every space is removed from an argument, so "online-change = force"
		/// counts as ARG_ONLINE_CHANGE_FORCE.
		/// </summary>
		internal const string ARG_ONLINE_CHANGE_TRY = "online-change=try";
		internal const string ARG_ONLINE_CHANGE_FORCE = "online-change=force";
		internal const string ARG_ONLINE_CHANGE_NEVER = "online-change=never";
		internal const string ARG_ONLINE_CHANGE_KEEP = "online-change=keep";

		/// <summary>
		/// Matched exactly and case-sensitively, without removing spaces; these are skipped here
		/// and only reach the original command.
		/// </summary>
		readonly List<string> PreDefinedArguments = new List<string>()
		{
			"init-persistent-vars",
			"delete-old-apps",
			"start-all-apps",
			"throw-if-aborted",
			"omit-result-dialog",
			"stay-logged-in",
			"do-not-release-forced-variables"
		};

		/// <summary>
		/// One handler per command instance; its per-GUID maps are written by index, so a repeated
		/// GUID overwrites its entry.
		/// </summary>
		readonly DownloadEventHandler eventHandler = new DownloadEventHandler();

		/// <summary>
		/// Not reset at the start of ExecuteBatch, so an instance keeps the mode from an earlier
		/// call when no online-change argument is given.
		/// </summary>
		OnlineChangeOption onlineChangeOption = OnlineChangeOption.Try;

		public override void ExecuteBatch(string[] arguments, ICommand originalCommand)
		{
			if (arguments == null)
			{
				throw new System.ArgumentNullException("arguments");
			}

			var deviceIdList = new List<Guid>();
			foreach (var argument in arguments)
			{
				// if this argument is not stock-argument, search deviceId.
				if (!this.PreDefinedArguments.Contains(argument))
				{
					// Each match overwrites the mode, so with "online-change=never" followed by
					// "online-change=force" the mode ends as Force.
					if (argument.Replace(" ", "") == ARG_ONLINE_CHANGE_TRY)
					{
						this.onlineChangeOption = OnlineChangeOption.Try;
						continue;
					}
					else if (argument.Replace(" ", "") == ARG_ONLINE_CHANGE_FORCE)
					{
						this.onlineChangeOption = OnlineChangeOption.Force;
						continue;
					}
					else if (argument.Replace(" ", "") == ARG_ONLINE_CHANGE_NEVER)
					{
						this.onlineChangeOption = OnlineChangeOption.Never;
						continue;
					}
					else if (argument.Replace(" ", "") == ARG_ONLINE_CHANGE_KEEP)
					{
						this.onlineChangeOption = OnlineChangeOption.Keep;
						continue;
					}
					else if(argument.StartsWith("extension=", StringComparison.InvariantCulture))
					{
						APEnvironment.LogWrapper.Error(this.ToTypeFullName(), "Unknown Arguments : " + argument);
						continue;
					}

					// arguments other than stock arguments or "online-change" is regarded as devicename.
					var deviceId = APEnvironment.LanguageModelMgr.GetApplicationGuidByName(argument);
					if (deviceId == Guid.Empty)
					{
						APEnvironment.LogWrapper.Error(this.ToTypeFullName(), "Specified Device NotFound : " + argument);
					}
					else
					{
						deviceIdList.Add(deviceId);
					}
				}
				else
				{
					continue;
				}
			}


			if (OptionsHelper.EnableCompileInfoReload)
			{
				// Never and Keep leave the handler unhooked, but the original command still runs
				// below.
				if (this.onlineChangeOption == OnlineChangeOption.Try ||
					this.onlineChangeOption == OnlineChangeOption.Force)
				{
					APEnvironment.OnlineMgr.AfterApplicationDownload += this.eventHandler.OnAfterApplicationDownload;
					APEnvironment.OnlineMgr.AfterApplicationDownload2 += this.eventHandler.OnAfterApplicationDownload2;

					foreach (var deviceId in deviceIdList)
					{
						var application = APEnvironment.OnlineMgr.GetApplication(deviceId);
						application.AfterApplicationLogin += eventHandler.OnAfterApplicationLogin;
						this.eventHandler.OnlineApplications[deviceId] = application;
						this.eventHandler.BootProjectTransferModes[deviceId] = BootProjectTransferMode.CompileInfoReload;
					}
				}
			}

			try
			{
				// execute the command of Original plugin with linking event handler.
				if (originalCommand != null)
				{
					// Receives the full, unchanged argument array, including the online-change
					// settings.
					originalCommand.ExecuteBatch(arguments);
				}
			}
			finally
			{
				// release all event handlers for next downloading or any other commands.
				APEnvironment.OnlineMgr.AfterApplicationDownload -= this.eventHandler.OnAfterApplicationDownload;
				// Runs even when the handlers were never added, because the mode or option blocked
				// subscription.
				APEnvironment.OnlineMgr.AfterApplicationDownload2 -= this.eventHandler.OnAfterApplicationDownload2;

				foreach (var deviceId in deviceIdList)
				{
					// Looks each application up again by GUID so that every login subscription
					// added above is removed.
					APEnvironment.OnlineMgr.GetApplication(deviceId).AfterApplicationLogin -= eventHandler.OnAfterApplicationLogin;
				}
			}

		}
	}
}
