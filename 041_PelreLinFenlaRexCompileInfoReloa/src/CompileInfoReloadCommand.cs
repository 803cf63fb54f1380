/*
 * Defines the CompileInfo reload menu and batch commands, grouped under one command category. The
 * abstract base checks that the single batch argument is the guid of an application object in the
 * primary project, then passes it to ExecuteBatchSpecific. Two intermediate bases choose the
 * target: the selected application, shown in context menus, or the active application, shown in
 * main menus, and turn it into the argument list. Four concrete commands pair upload or download
 * with a target; each calls the file helper and reports failures through the message service under
 * its own key.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.Drawing;
using System.Globalization;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	[TypeGuid("{42D04512-5F1F-4488-AC17-D3F00A8DAD8C}")]
	public class CompileInfoReloadCommandCategory : ICommandCategory
	{
		/// <summary>
		/// Reads the guid from this class's own TypeGuid attribute by reflection on every access,
		/// so the category id always matches the attribute.
		/// </summary>
		public static Guid TypeGuid =>
		  ((TypeGuidAttribute)typeof(CompileInfoReloadCommandCategory)
			.GetCustomAttributes(typeof(TypeGuidAttribute), false)[0])
			.Guid;

		public string Description => Properties.Resources.CommandCategoryDescription;
		public string Text => Properties.Resources.CommandCategoryName;
	}

	public abstract class AbstractCompileInfoReloadCommand : IStandardCommand
	{
		public abstract string[] BatchCommand { get; }
		public abstract string Name { get; }
		public abstract string Description { get; }
		public abstract bool Enabled { get; }
		public abstract Icon SmallIcon { get; }

		/// <summary>
		/// Every command reports this same category.
		/// </summary>
		public Guid Category => CompileInfoReloadCommandCategory.TypeGuid;

		public string ToolTipText => Description;
		/// <summary>
		/// The tooltip and the large icon reuse the description and the small icon.
		/// </summary>
		public Icon LargeIcon => SmallIcon;

		public abstract string[] CreateBatchArguments();

		public abstract bool IsVisible(bool bContextMenu);

		public void AddedToUI() { }
		public void RemovedFromUI() { }

		/// <summary>
		/// Checks run in this order: null array, fewer or more than one argument, a guid that does
		/// not parse, no primary project, then an object that is missing or is not an application
		/// object. Each failure raises its own batch exception naming BatchCommand. Example:
		/// ["abc"] fails at argument 0, which expects a Guid.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
			{
				throw new ArgumentNullException("arguments");
			}

			if (arguments.Length < 1)
			{
				throw new BatchTooFewArgumentsException(BatchCommand,
				  arguments.Length, 1);
			}
			if (arguments.Length > 1)
			{
				throw new BatchTooManyArgumentsException(BatchCommand,
				  arguments.Length, 1);
			}

			Guid guidApplicationParent;
			// 0th argument
			if (!Guid.TryParse(arguments[0], out guidApplicationParent))
			{
				throw new BatchWrongArgumentTypeException(BatchCommand,
				  0, "Guid");
			}

			IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

			if (primaryProject == null)
			{
				throw new BatchExecutionException(BatchCommand,
				  "No primary project");
			}
			// ExistsObject is tested first, so the stub lookup runs only for an object that
			// exists.
			if (!APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle,
				guidApplicationParent) ||
			  !typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject).IsAssignableFrom(
				APEnvironment.ObjectMgr.GetMetaObjectStub(
					primaryProject.Handle, guidApplicationParent).ObjectType))
			{
				throw new BatchExecutionException(BatchCommand,
				  "Invalid application object guid");
			}

			ExecuteBatchSpecific(guidApplicationParent);
		}

		public abstract void ExecuteBatchSpecific(Guid applicationGuid);
	}

	public abstract class AbstractCompileInfoReloadSelectedApplicationCommand : AbstractCompileInfoReloadCommand
	{
		/// <summary>
		/// Enabled whenever the helper returns a non-empty guid for the selected application.
		/// </summary>
		public override bool Enabled => ObjectsHelper.GetSelectedApplication() != Guid.Empty;

		public override string[] CreateBatchArguments()
		{
			// The one-element array fits the exactly-one-argument rule in ExecuteBatch, and the
			// default Guid format parses back with Guid.TryParse.
			Guid guidDeviceApplicationSelCmd = ObjectsHelper.GetSelectedApplication();
			return new string[] { guidDeviceApplicationSelCmd.ToString() };

		}

		/// <summary>
		/// Shown only in context menus, and only while an application is selected.
		/// </summary>
		public override bool IsVisible(bool bContextMenu) => Enabled && bContextMenu;
	}

	public abstract class AbstractCompileInfoReloadActiveApplicationCommand : AbstractCompileInfoReloadCommand
	{
		/// <summary>
		/// Enabled when an active application exists; visibility does not depend on this and only
		/// requires a non-context menu.
		/// </summary>
		public override bool Enabled => ObjectsHelper.GetActiveApplication() != Guid.Empty;

		public override string[] CreateBatchArguments()
		{
			Guid guidDeviceApplicationActCmd = ObjectsHelper.GetActiveApplication();
			return new string[] { guidDeviceApplicationActCmd.ToString() };

		}

		//用于菜单项的显示（非右键菜单）
		public override bool IsVisible(bool bContextMenu) => !bContextMenu;
	}

	[TypeGuid("{DA08768F-795E-47E1-AA0A-09E838955EB3}")]
	public class UploadCompileInfoFilesSelectedApplicationCommand : AbstractCompileInfoReloadSelectedApplicationCommand
	{
		/// <summary>
		/// A two-word batch path: the shared group name, then this command's own name.
		/// </summary>
		static readonly string[] BATCH_COMMAND = new string[] { "compileinforeload", "uploadcompileinfofilesselectedapp" };

		public override string[] BatchCommand => BATCH_COMMAND;

		public override string Name => Properties.Resources.UploadSelectedAppCommandName;

		public override string Description => Properties.Resources.UploadSelectedAppCommandDescription;

		public override Icon SmallIcon => Properties.Resources.UploadCompileInfo;

		public override void ExecuteBatchSpecific(Guid applicationGuid)
		{
			try
			{
				// Calls the overload that takes only the application guid, unlike the login-time
				// upload, which also passes code and data ids.
				FileHelper.UploadCompileInfoFromDevice(applicationGuid);
			}
			catch (Exception ex)
			{
				// The message is the localised format filled with the exception text; the key sets
				// this command's errors apart from those of the other three.
				APEnvironment.MessageService.Error(
				  string.Format(CultureInfo.InvariantCulture, Properties.Resources.ErrorUploadCompileInfo, ex.Message),
				  Constants.EXCEPTION_UPLOADCOMPILEINFOSELECTEDAPP);
			}
		}
	}

	[TypeGuid("{9DB45982-4F10-4D6A-81A3-BA1033D6175D}")]
	public class UploadCompileInfoFilesActiveApplicationCommand : AbstractCompileInfoReloadActiveApplicationCommand
	{
		static readonly string[] BATCH_COMMAND = new string[] { "compileinforeload", "uploadcompileinfofilesactiveapp" };

		public override string[] BatchCommand => BATCH_COMMAND;

		public override string Name => Properties.Resources.UploadActiveAppCommandName;

		public override string Description => Properties.Resources.UploadActiveAppCommandDescription;

		public override Icon SmallIcon => Properties.Resources.UploadCompileInfo;

		public override void ExecuteBatchSpecific(Guid applicationGuid)
		{
			try
			{
				// Uses the same upload call as the selected-application variant; only the target
				// and the error key differ.
				FileHelper.UploadCompileInfoFromDevice(applicationGuid);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(
					string.Format(CultureInfo.InvariantCulture, Properties.Resources.ErrorUploadCompileInfo, ex.Message),
					Constants.EXCEPTION_UPLOADCOMPILEINFOACTIVEAPP);
			}
		}
	}

	[TypeGuid("{DA54A29D-6A04-4263-9DDF-2659633444A0}")]
	public class DownloadCompileInfoFilesSelectedApplicationCommand : AbstractCompileInfoReloadSelectedApplicationCommand
	{
		static readonly string[] BATCH_COMMAND = new string[] { "compileinforeload", "downloadcompileinfofilesselectedapp" };

		public override string[] BatchCommand => BATCH_COMMAND;

		public override string Name => Properties.Resources.DownloadSelectedAppCommandName;

		public override string Description => Properties.Resources.DownloadSelectedAppCommandDescription;

		public override Icon SmallIcon => Properties.Resources.DownloadCompileInfo;

		public override void ExecuteBatchSpecific(Guid applicationGuid)
		{
			try
			{
				// Uses the same download call that the post-download handler makes when a boot
				// application is created.
				FileHelper.DownloadCompileInfoToDevice(applicationGuid);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(
					string.Format(CultureInfo.InvariantCulture, Properties.Resources.ErrorDownloadCompileInfo, ex.Message),
					Constants.EXCEPTION_DOWNLOADCOMPILEINFOSELECTEDAPP);
			}
		}
	}

	[TypeGuid("{CD274DAC-1730-4163-8844-EC4644986C78}")]
	public class DownloadCompileInfoFilesActiveApplicationCommand : AbstractCompileInfoReloadActiveApplicationCommand
	{
		static readonly string[] BATCH_COMMAND = new string[] { "compileinforeload", "downloadcompileinfofilesactiveapp" };

		public override string[] BatchCommand => BATCH_COMMAND;

		public override string Name => Properties.Resources.DownloadActiveAppCommandName;

		public override string Description => Properties.Resources.DownloadActiveAppCommandDescription;

		public override Icon SmallIcon => Properties.Resources.DownloadCompileInfo;

		public override void ExecuteBatchSpecific(Guid applicationGuid)
		{
			try
			{
				// Uses the same download call as the selected-application variant, with its own
				// error key.
				FileHelper.DownloadCompileInfoToDevice(applicationGuid);
			}
			catch (Exception ex)
			{
				APEnvironment.MessageService.Error(
					string.Format(CultureInfo.InvariantCulture, Properties.Resources.ErrorDownloadCompileInfo, ex.Message),
					Constants.EXCEPTION_DOWNLOADCOMPILEINFOACTIVEAPP);
			}
		}
	}
}
